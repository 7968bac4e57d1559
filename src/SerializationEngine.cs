/*
 * Builds C# source text by reflection and runs the object-graph serializer. CodeGeneration
 * collects lines with substring replacements and brace-driven tab indentation. ClassSerialization
 * uses four such buffers per type to emit generate, serialize and deserialize methods plus
 * registration lines. CopyFieldsEngine emits copyFrom methods that assign same-named fields, and
 * SerializationEngine.init writes them to a file. BinarySerializer walks the queue in
 * BinarySerializationBase to write a header followed by each object's block, and reads them back
 * in the same order.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;

public class CodeGeneration
{
	public CodeGeneration()
	{
	}

	public List<String> lines = new List<String>();
	public Dictionary<string,string> replacements = new Dictionary<string,string>();
	public int indentation = 0;

	public void setReplacement( string fs, string ts ) 
	{
		replacements[fs] = ts;
	}

	/// <summary>
	/// A closing brace outdents before the line is written and an opening brace indents after it,
	/// so "} else {" sits one level out and leaves the level unchanged. Replacements are plain
	/// substring swaps made now, when the line is added.
	/// </summary>
	public void addLine( string line, bool applyIndent=true ) 
	{
		if( applyIndent == true && line.Contains("}") ) {
			indentation--;
		}

		foreach( string s in replacements.Keys ) {
			line = line.Replace( s, replacements[s] );
		}
		string ll = string.Empty;
		for( int i=0; i<indentation; i++ ) {
			ll += "\t";
		}
		lines.Add(ll + line);

		if( applyIndent == true && line.Contains("{") ) {
			indentation++;
		}
	}
	/// <summary>
	/// Copies lines without touching the level, though this buffer's replacements still apply and
	/// its current tabs are prefixed.
	/// </summary>
	public void bulkAppendCode( CodeGeneration cg ) 
	{
		foreach( string s in cg.lines ) 
		{
			addLine(s, false );
		}	
	}
	public string getString() 
	{
		string outs = string.Empty;
		foreach( string s in lines ) {
			outs += s + "\n";
		}
		return outs;
	}

	public void clear() 
	{
		lines = new List<string>();
		replacements = new Dictionary<string,string>();
		indentation = 0;
	}
}

public class ClassSerialization
{
	public int typesCount = 0;
	public CodeGeneration mainBody = new CodeGeneration();
	public CodeGeneration writeBody = new CodeGeneration();
	public CodeGeneration writeHeader = new CodeGeneration();

	public CodeGeneration readBody = new CodeGeneration();
	public CodeGeneration readHeader = new CodeGeneration();

	public ClassSerialization (){
	}

	/// <summary>
	/// Replacements act when a line is added, so resetting "var" before each field makes every
	/// emitted line name its own field. Public fields are handled in reflection order: Int32 and
	/// String get their own routines, and every other type is written as a reference. The per-type
	/// buffers are cleared at the end, while mainBody and typesCount keep growing across calls.
	/// </summary>
	public CodeGeneration generateCode( Type t ) 
	{
	
		typesCount ++;

		writeHeader.addLine("",applyIndent:true);
		writeHeader.addLine("int size = 0;",applyIndent:true);
		writeHeader.addLine("int offset = 0;",applyIndent:true);
		writeHeader.addLine("",applyIndent:true);

		readHeader.addLine("",applyIndent:true);
		readHeader.addLine(t.Name + " obj = o as " + t.Name + ";", true );
		readHeader.addLine("",applyIndent:true);

         System.Reflection.FieldInfo[] fieldInfos = t.GetFields( );
         foreach (var pi in fieldInfos)
         {
			string fieldType = pi.FieldType.ToString();

			writeHeader.setReplacement( "var", "obj." + pi.Name );
			writeBody.setReplacement( "var", "obj." + pi.Name );
			readHeader.setReplacement( "var", "obj." + pi.Name );
			readBody.setReplacement( "var", "obj." + pi.Name );
			// Reflection names nested types with '+', for example Outer+Inner, which source code
			// must spell Outer.Inner.
			readBody.setReplacement( "REFTYPE", pi.FieldType.FullName.Replace( '+', '.' ) );

			if( fieldType == "System.Int32" ) {
				generateInt();
			} else if( fieldType == "System.String" ) {
				generateString();
			} else {
				generateRef();
			}
			writeBody.addLine("",applyIndent:true);
			readBody.addLine("",applyIndent:true);
       }

		writeHeader.addLine("",applyIndent:true);

		writeHeader.addLine("byte[] outb = new byte[ size ];",applyIndent:true);

		writeHeader.addLine("",applyIndent:true);
		writeBody.addLine("return outb;",applyIndent:true);
		writeBody.addLine("",applyIndent:true);

		readBody.addLine("return obj;",applyIndent:true);
		
		mainBody.setReplacement("TYPE", t.Name);
		mainBody.addLine("",applyIndent:true);

		mainBody.addLine("",applyIndent:true);
		mainBody.addLine("serializers[ typeof( TYPE ) ] = serializeTYPE;",applyIndent:true);
		mainBody.addLine("deserializers[ typeof( TYPE ) ] = deserializeTYPE;",applyIndent:true);
		mainBody.addLine("generators[ typeof( TYPE ) ] = generateTYPE;",applyIndent:true);
		mainBody.addLine("",applyIndent:true);

		mainBody.addLine("types[ curType ] = typeof( TYPE );",applyIndent:true);
		mainBody.addLine("typeNumbers[ typeof( TYPE ) ] = curType;",applyIndent:true);
		mainBody.addLine("curType++;",applyIndent:true);

		CodeGeneration functionBody = new CodeGeneration();

		functionBody.setReplacement ( "TYPE", t.Name );
		functionBody.addLine("",applyIndent:true);

		functionBody.addLine("public static object generateTYPE() {",applyIndent:true);
		functionBody.addLine("return new TYPE();",applyIndent:true);
		functionBody.addLine("}",applyIndent:true);
		functionBody.addLine("",applyIndent:true);

		functionBody.addLine("public static byte[] serializeTYPE( object o ) {",applyIndent:true);
		functionBody.addLine("",applyIndent:true);

		functionBody.addLine("TYPE obj = o as TYPE;",applyIndent:true);
		functionBody.addLine("",applyIndent:true);
		
		// The size lines and the allocation come before the write calls, so the buffer exists
		// before writing. functionBody's TYPE replacement also rewrites these appended lines.
		functionBody.bulkAppendCode( writeHeader );
		functionBody.bulkAppendCode( writeBody );
		
		functionBody.addLine("}",applyIndent:true);
		functionBody.addLine("",applyIndent:true);

		functionBody.addLine("public static object deserializeTYPE( object o, byte[] inb, ref int offset ) {",applyIndent:true);
		functionBody.bulkAppendCode( readHeader );
		functionBody.bulkAppendCode( readBody );
		functionBody.addLine("}",applyIndent:true);
		writeHeader.clear ();
		readHeader.clear();
		writeBody.clear ();
		readBody.clear();

		return functionBody;
	}

	public void generateRef() 
	{
		writeHeader.addLine( "size+=4;",applyIndent:true);
		writeBody.addLine( "writeRef( outb, ref offset, var );",applyIndent:true);
		// The reference is cast to the field's own type.
		readBody.addLine("var = readRef( inb, ref offset ) as REFTYPE;",applyIndent:true);
	}
	public void generateString() 
	{
		writeHeader.addLine( "size+=4+var.Length*sizeof( char );",applyIndent:true);
		writeBody.addLine( "writeString( outb, ref offset, var );",applyIndent:true);
		readBody.addLine("var = readString( inb, ref offset );",applyIndent:true);
	}
	public void generateInt() 
	{
		writeHeader.addLine( "size+=4;",applyIndent:true);
		writeBody.addLine( "writeInt( outb, ref offset, var );",applyIndent:true);
		readBody.addLine("var = readInt( inb, ref offset );",applyIndent:true);
	}
}

public class BinarySerializer
{
	public BinarySerializer()
	{

	}

	/// <summary>
	/// Slot 0 takes the header and slots from 1 on take one block per object; the array is reused
	/// across calls.
	/// </summary>
	static byte[][] outb = new byte[ BinarySerializationBase.maxObjectCount+ 10 ][];

	public static byte[] serialize( System.Object o ) 
	{
		BinarySerializationBase.initvtable();

		BinarySerializationBase.reset();
		BinarySerializationBase.queueObject( o );
		int c = 1;
		int size = 0;
		// Serializing can queue more objects through writeRef, so the loop runs until every queued
		// object is written. An object already in the table is not queued again.
		while( BinarySerializationBase.savedObjects < BinarySerializationBase.currentObject ) 
		{
			System.Object outo = BinarySerializationBase.headerObjects[ BinarySerializationBase.savedObjects ];
			BinarySerializationBase.savedObjects ++;
			byte[] outt = BinarySerializationBase.serializers[ outo.GetType() ]( outo );
			outb[ c ] = outt;
			c++;
			size += outt.Length;
		}
		// Built after the loop, once the final object count is known.
		byte[] outh = BinarySerializationBase.getHeader();
		outb[ 0 ] = outh;
		size += outh.Length;

		byte[] finalBytes = new byte[ size ];
		int ccc = 0;
		// Output is the header, then the object blocks by index. A TestObject whose other points
		// to a second one yields a 12-byte header (count 2, type 0, type 0) and two blocks.
		for( int i=0; i<c; i++ ) 
		{
			Buffer.BlockCopy( outb[ i ], 0, finalBytes, ccc, outb[i].Length);
			ccc += outb[i].Length;
		}
		return finalBytes;
	}

	public static System.Object deserialize( byte[] bytes ) 
	{
		BinarySerializationBase.initvtable();
		BinarySerializationBase.reset();

		int offset = 0;
		BinarySerializationBase.applyHeader( bytes, ref offset );

		// Instances already exist from applyHeader, so each deserializer fills its object in index
		// order from one shared offset; index 0 is the root.
		for( int i=0; i<BinarySerializationBase.currentObject; i++ ) 
		{
			System.Object thisObject = BinarySerializationBase.headerObjects[ i ];
			BinarySerializationBase.deserializers[ thisObject.GetType() ]( thisObject, bytes, ref offset );
		}

		return BinarySerializationBase.headerObjects[0];
	}
}
public class SerializationEngine
{
	public SerializationEngine()
	{
	}

	public static void init() 
	{
		// FileMode.Create replaces any existing file at the target.
		Tools.writeStringToFile( CopyFieldsEngine.boilerPlate(), "c:/projects/Prototypes/UTG/Assets/Code/Generated/CopyFields.cs",
			System.IO.FileMode.Create );

	}
}
public class CopyFieldsEngine {
	public Type a;
	public Type b;
	public static Type[][] getPairs()
	{
		List<Type[]> v = new List<Type[]> ();

		addPairs ( v, "ItemProperties", "ItemDefinition" );
		addPairs ( v, "ItemDefinition", "ItemDefinition" );
		return v.ToArray ();
	}

	public static void addPairs ( List<Type[]> pairs, string froms, string tos )
	{
		Type a = Type.GetType ( froms );
		Type b = Type.GetType ( tos );
		pairs.Add ( new Type[] { a, b } );
	}

	public static string boilerPlate ()
	{
		CodeGeneration maincg = new CodeGeneration ();

		maincg.addLine ( "public class CopyFields {" );
		foreach ( Type[] tt in getPairs() ) {
			CopyFieldsEngine cfe = new CopyFieldsEngine ();
			cfe.a = tt [ 0 ];
			cfe.b = tt [ 1 ];
			// Each method string holds both braces, so addLine drops a level before writing and
			// restores it after, leaving the method unindented.
			maincg.addLine ( cfe.generate () );

		}
		maincg.addLine ( "}" );
		return maincg.getString ();
	}
	public Dictionary< string, System.Reflection.FieldInfo > getDict( System.Reflection.FieldInfo[] fi )
	{
		Dictionary<string,System.Reflection.FieldInfo> d = new Dictionary<string, System.Reflection.FieldInfo> ();
		for( int i=0; i<fi.Length; i++ ) {
			d [ fi [ i ].Name ] = fi [ i ];
		}
		return d;
	}
	/// <summary>
	/// Matching is by field name only, for each non-static public field of a that b also has, which
	/// produces lines such as "cb.weight = ca.weight;".
	/// </summary>
	public string generate ()
	{
		string body = string.Empty;
		System.Reflection.FieldInfo[] fielda = a.GetFields ();
		System.Reflection.FieldInfo[] fieldb = b.GetFields ();
		Dictionary<string,System.Reflection.FieldInfo> adict = getDict ( fielda );
		Dictionary<string,System.Reflection.FieldInfo> bdict = getDict ( fieldb );

		body += "public static void copyFrom( " + a.Name + " ca, " + b.Name + " cb ) {\n";
		foreach ( string s in adict.Keys ) 
		{
			if ( adict [ s ].IsStatic == false && bdict.ContainsKey( s ) == true ) {
				body += "\t" + "cb."+s+" = ca."+s+";\n";
			}
		}
		body += "}";
		return body;
	}
}
/// <summary>
/// Plain holder of a time value and an animation name.
/// </summary>
public class CompositeInformation
{
	public float time=0;
	public string targetAnim = string.Empty;
	public CompositeInformation()
	{
	}
}
