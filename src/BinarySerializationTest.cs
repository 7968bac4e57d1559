/*
 * Builds C# source text for a BinarySerialization class in a CodeGeneration buffer. It writes the
 * using lines and class header, then appends the code ClassSerialization generates for TestObject
 * and OtherTestObject. Last comes an _initvtable method whose body is the serializer's mainBody.
 */
using UnityEngine;

using System;


public class BinarySerializationTest
{
    public static bool written = false;
    
    public static void init()
    {
    }
    
    public static string generateSerialization()
    {
        CodeGeneration c = new CodeGeneration();
        c.addLine("using UnityEngine;", true);
        c.addLine("using System.Collections;", true);
        c.addLine("using System.Collections.Generic;", true);
        c.addLine("using System;", true);
        c.addLine(string.Empty, true);
        c.addLine("public class BinarySerialization : BinarySerializationBase {", true);
        var t = new ClassSerialization();
        c.bulkAppendCode(t.generateCode(typeof(TestObject)));
        c.bulkAppendCode(t.generateCode(typeof(OtherTestObject)));
        
        c.addLine(string.Empty, true);
        // Registered after both generateCode calls, so typesCount is read once both types have
        // been processed.
        c.setReplacement("allTypesCount", t.typesCount.ToString());
        c.addLine("public static void _initvtable() {", true);
        c.addLine(string.Empty, true);
        c.addLine("int curType = 0;", true);
        c.addLine("types = new Type[ allTypesCount ];", true);
        c.addLine(string.Empty, true);
        // mainBody is appended inside _initvtable, after the types array line, and only after both
        // types were generated.
        c.bulkAppendCode(t.mainBody);
        c.addLine(string.Empty, true);
        c.addLine("}", true);
        c.addLine("}", true);
        return c.getString();
    }
}
