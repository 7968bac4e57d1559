/*
 * Holds the shared static state and primitives of an object-graph binary format. Objects are
 * numbered in the order they are queued, and references are written as those numbers, with -1 for
 * null. An object first met through writeRef is queued, so it gets written too. The header lists
 * the count and each object's type number. On reading, applyHeader builds every empty instance
 * first so readRef can resolve any index. reset must run before each pass, and initvtable must run
 * before any table lookup.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BinarySerializationBase
{
	public BinarySerializationBase()
	{
	}

	public static int maxObjectCount = 1000;

	public delegate System.Object deserializer( System.Object o, byte[] input, ref int offset );
	public delegate System.Object generator();
	public delegate byte[] serializer( System.Object o );

	public static Dictionary< Type, serializer > serializers;
	public static Dictionary< Type, deserializer > deserializers;
	public static Dictionary< Type, generator > generators;

	/// <summary>
	/// Keyed by the object itself; the shown types don't override Equals, so lookups go by
	/// reference and a shared or cyclic object is queued only once.
	/// </summary>
	public static Dictionary< System.Object, int > objectTable = new Dictionary<System.Object, int>();

	public static System.Object[] headerObjects = new System.Object[ maxObjectCount ];

	public static Dictionary< Type, int > typeNumbers;
	public static Type[] types;

	public static int currentObject = 0;
	public static int savedObjects = 0;

	/// <summary>
	/// headerObjects is not cleared; its slots are overwritten as objects are queued, and only
	/// indices below currentObject are read.
	/// </summary>
	public static void reset() 
	{
		savedObjects = 0;
		currentObject = 0;
		objectTable.Clear();
	}

	public static void queueObject( System.Object o ) 
	{
		objectTable[ o ] = currentObject;
		headerObjects[ currentObject ] = o;
		currentObject++;
	}

	public static byte[] getHeader() 
	{
		int size = 4 + currentObject * 4;
		int offset = 0;
		byte[] outb = new byte[ size ];

		writeInt( outb, ref offset, currentObject);
		for( int i=0; i<currentObject; i++ ) 
		{
			writeInt( outb, ref offset, typeNumbers[ headerObjects[ i ].GetType() ] );
		}
		return outb;
	}
	
	public static void applyHeader( byte[] bin, ref int offset ) 
	{
		int count = readInt( bin, ref offset );
		for( int i=0; i<count; i++ ) 
		{
			int t = readInt( bin, ref offset );
			System.Object o = generators[ types[ t ] ]();
			queueObject( o );
		}
	}
	public static void initvtable() 
	{
		// Runs the registration once; later calls return because serializers is already set.
		if( serializers != null ) { return; }
		serializers = new Dictionary<Type,serializer>();
		deserializers = new Dictionary<Type,deserializer>();
		generators = new Dictionary<Type,generator>();
		typeNumbers= new Dictionary<Type,int>();
		BinarySerialization._initvtable();
	}

	public static string readString( byte[] buffer, ref int offset ) 
	{
		int inLength = readInt( buffer, ref offset );
		// The stored length counts bytes, two per char, so "ab" is stored as 4 and read back as 2
		// chars.
		char[] outStr = new char[ inLength/2 ];
		Buffer.BlockCopy( buffer, offset, outStr, 0, inLength );
		offset += inLength;
		return new string( outStr );
	}

	public static void writeString( byte[] buffer, ref int offset, string s ) 
	{
		int inLength = s.Length*2;
		writeInt( buffer, ref offset, inLength );
		Buffer.BlockCopy ( s.ToCharArray () , 0 , buffer , offset , inLength ); 
		offset = offset + inLength;
	}

	public static int readInt( byte[] buffer, ref int offset ) 
	{
		// Big-endian: 258 is written as 00 00 01 02, and -1 as FF FF FF FF, which the shift back
		// into an int turns into -1 again.
		int v = ( buffer[ offset]<<24 | buffer[offset+1]<<16 | buffer[offset+2]<<8 | buffer[offset+3] );
		offset +=4;
		return v;
	} 

	public static void writeInt( byte[] buffer, ref int offset, int v ) 
	{
		buffer[offset] = (byte) ((v>>24)&0xff);
		buffer[offset+1] = (byte) ((v>>16)&0xff);
		buffer[offset+2] = (byte) ((v>>8)&0xff);
		buffer[offset+3] = (byte) ((v)&0xff);
		offset +=4;
	} 

	public static void writeRef( byte[] buffer, ref int offset, System.Object obj ) 
	{
		if( obj == null ) {
			writeInt( buffer, ref offset, -1 );
			return ;
		}
		if( objectTable.ContainsKey( obj ) == false ) {
			queueObject( obj );
		}
		writeInt( buffer, ref offset, objectTable[obj] );
	}

	public static System.Object readRef( byte[] buffer, ref int offset ) 
	{
		int index = readInt( buffer, ref offset );
		if( index == -1 ) {
			return null;
		}
		return headerObjects[ index ];
	}
}
public class TestObject
{
public int a;
public int b;
public string s = string.Empty;
public TestObject other = null;

 public TestObject()
	{
	}
}
public class OtherTestObject
{
public int a;
public int b;

 public OtherTestObject()
	{
	}
}
