/// <summary>
/// Static init entry point with an empty body; calling it does nothing.
/// </summary>
public class ScriptingTest{
	public static void init(){
	}
}
