/*
 * Gives the two test classes the three routines that the table-driven format in
 * BinarySerializationBase needs: create an empty instance, write one instance to a byte block, and
 * fill an existing instance from the stream. _initvtable registers these routines and numbers the
 * types in registration order, TestObject 0 and OtherTestObject 1. Each reader must take fields in
 * the writer's order, since the bytes carry no field markers.
 */
using UnityEngine;
using System;

public class BinarySerialization : BinarySerializationBase
{
public BinarySerialization ()
	{
	}

public static System.Object generateTestObject() {
return new TestObject();
}
public static byte[] serializeTestObject ( object o ) 
{
TestObject obj = o as TestObject;

int size = 0;
int offset = 0;

// Size is summed so the buffer fits exactly: for s = "hi" it is 4+4+(4+2*2)+4 = 20 bytes.
size+=4;
size+=4;
size+=4 + obj.s.Length * sizeof( char );
size+=4;


byte[] outb = new byte[ size ];

writeInt( outb, ref offset, obj.a );
writeInt( outb, ref offset, obj.b );
writeString( outb, ref offset, obj.s );
writeRef( outb, ref offset, obj.other );


return outb;
}
public static System.Object deserializeTestObject ( object o, byte[] inb, ref int offset ) {
TestObject obj = o as TestObject;


obj.a = readInt( inb, ref offset );
obj.b = readInt( inb, ref offset );
obj.s = readString( inb, ref offset );
// Resolves through headerObjects, so the referenced instance already exists even if its own fields
// are filled later.
obj.other = readRef( inb, ref offset ) as TestObject;

return obj;
}
public static System.Object generateOtherTestObject() {
return new OtherTestObject();
}
public static byte[] serializeOtherTestObject ( object o ) 
{
OtherTestObject obj = o as OtherTestObject;

int size = 0;
int offset = 0;

size+=4;
size+=4;


byte[] outb = new byte[ size ];

writeInt( outb, ref offset, obj.a );
writeInt( outb, ref offset, obj.b );

return outb;
}
public static System.Object deserializeOtherTestObject ( object o, byte[] inb, ref int offset ) {
OtherTestObject obj = o as OtherTestObject;


obj.a = readInt( inb, ref offset );
obj.b = readInt( inb, ref offset );

return obj;
}

public static void _initvtable() { int curType = 0;
types = new Type[ 2 ];




serializers[ typeof( TestObject ) ] = serializeTestObject;
deserializers[ typeof( TestObject ) ] = deserializeTestObject;
generators[ typeof( TestObject ) ] = generateTestObject;

types[ curType ] = typeof( TestObject );
typeNumbers[ typeof( TestObject ) ] = curType;
curType++;


serializers[ typeof( OtherTestObject ) ] = serializeOtherTestObject;
deserializers[ typeof( OtherTestObject ) ] = deserializeOtherTestObject;
generators[ typeof( OtherTestObject ) ] = generateOtherTestObject;

types[ curType ] = typeof( OtherTestObject );
typeNumbers[ typeof( OtherTestObject ) ] = curType;
curType++;

}
}
