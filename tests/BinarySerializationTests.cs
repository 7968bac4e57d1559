// The binary serializer's generated code matches the checked-in BinarySerialization, and a round trip keeps the data.
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Xunit;

public class BinarySerializationTests
{
	// Drops usings, comments, the empty constructor and all white space; System.Object is spelt object.
	static string normalize(string code)
	{
		code = Regex.Replace(code, @"^\s*using .*$|//.*$", "", RegexOptions.Multiline);
		code = Regex.Replace(code.Replace("System.Object", "object"), @"\s+", "");
		return code.Replace("publicBinarySerialization(){}", "");
	}

	static string srcFile([CallerFilePath] string here = "")
	{
		return Path.Combine(Path.GetDirectoryName(here), "..", "src", "BinarySerialization.cs");
	}

	[Fact]
	public void GeneratedCodeMatchesCheckedInClass()
	{
		string checkedIn = File.ReadAllText(srcFile());
		Assert.Equal(normalize(checkedIn), normalize(BinarySerializationTest.generateSerialization()));
	}

	[Fact]
	public void RoundTripKeepsTheData()
	{
		TestObject first = new TestObject { a = 7, b = -123456, s = "绳子 rope" };
		first.other = new TestObject { a = int.MaxValue, s = string.Empty, other = first };

		TestObject back = (TestObject)BinarySerializer.deserialize(BinarySerializer.serialize(first));

		Assert.Equal(7, back.a);
		Assert.Equal(-123456, back.b);
		Assert.Equal("绳子 rope", back.s);
		Assert.Equal(int.MaxValue, back.other.a);
		Assert.Equal(string.Empty, back.other.s);
		Assert.Same(back, back.other.other);
	}
}
