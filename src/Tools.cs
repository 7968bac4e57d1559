using UnityEngine;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Tools is an important class for NORDERIO! code.
/// 
/// Though this class contains only static methods and no constructor,
/// it is extremely important. It includes important methods that are
/// used extensively throughout the code.
/// </summary>
public static class Tools {

	//this Dictionary is a cache of the amount of each
	//type of resource where the very common 
	//resourceNumber function can retrieve it.
	public static Dictionary<string, int> resourceNumbers = new Dictionary<string, int>();
	
	//This is a cache of all the names ("Tags") for obects
	//enabled in the game
	public static Dictionary<int, GameObject> tags = new Dictionary<int, GameObject>();

	/// <summary>
	/// A convenient function for making sure a vector's components are all within a range.
	/// </summary>
	/// <param name="vec">Vector.</param>
	/// <param name="min">Minimum value.</param>
	/// <param name="max">Maximum value.</param>
	/// <returns>The clamped vector.</returns>
	public static Vector3 clampVector(Vector3 vec, float min, float max) {
		vec.x = Mathf.Clamp(vec.x,min,max);
		vec.y = Mathf.Clamp(vec.y,min,max);
		vec.z = Mathf.Clamp(vec.z,min,max);
		return vec;
	}
	/// <summary>
	/// WARNING, IS A TERRIBLE FUNCTION.
	/// It's really bad, and I only use it for GUI control.
	/// 
	/// Checks if a point is in a rectangle.
	/// </summary>
	/// <returns><c>true</c>, if the vector2 is within the vector rectangle, <c>false</c> otherwise.</returns>
	/// <param name="center">rectangle center</param>
	/// <param name="dimension">Rectangle dimensions.</param>
	/// <param name="position">Position.</param>
	public static bool pointInRect(Vector2 center, Vector2 dimension, Vector2 position) {
		// The edges are exclusive. A point exactly on the border is outside.
		if (position.x > center.x-(dimension.x/2) && position.x <center.x+(dimension.x/2)) {
			//x fits!
			if (position.y > center.y-(dimension.y/2) && position.y <center.y+(dimension.y/2)) {
				//y fits!!!
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Vector check if within bounds, separated by x,y,z values.
	/// </summary>
	/// <returns><c>true</c>, if within was vectored, <c>false</c> otherwise.</returns>
	/// <param name="pos">Position to check.</param>
	/// <param name="min">Minimum value.</param>
	/// <param name="max">Maximum value.</param>
	public static bool vectorWithin(Vector3 pos, Vector3 min, Vector3 max) {
		// Unlike pointInRect, the bounds here are inclusive.
		if (pos.x < min.x || pos.x > max.x) {
			return false;
		}
		if (pos.y < min.y || pos.y > max.y) {
			return false;
		}
		if (pos.z < min.z || pos.z > max.z) {
			return false;
		}
		return true;
	}
	/// <summary>
	/// Returns if a color has the same red, green and blue values as another color
	/// </summary>
	/// <param name="a">The first color.</param>
	/// <param name="b">The second color.</param>
	/// <param name="closeness">Not used.</param>
	public static bool colorsClose(Color a, Color b, float closeness) {

		// Exact float equality on RGB. Alpha and closeness are ignored.
		return 
			(
				a.r == b.r
				&&
				a.g == b.g
				&&
				a.b == b.b
			);

	}
	public static Vector3 capVector(Vector3 vec, Vector3 cap) {
		// The cap is compared against absolute values and keeps the sign, so cap components are
		// expected to be non-negative.
		if (Mathf.Abs(vec.x) > cap.x) {
			vec.x = Mathf.Sign(vec.x)*cap.x;
		}
		if (Mathf.Abs(vec.y) > cap.y) {
			vec.y = Mathf.Sign(vec.y)*cap.y;
		}
		if (Mathf.Abs(vec.z) > cap.z) {
			vec.z = Mathf.Sign(vec.z)*cap.z;
		}
		return vec;
	}
	/// <summary>
	/// Cached count of consecutive numbered resources for a name containing "***", where "***" is
	/// replaced by a three-digit number. Once cached, a count is never reloaded.
	/// </summary>
	public static int resourceNumber(string name) {
		if (resourceNumbers.ContainsKey(name)) {
			return resourceNumbers[name];
		}
		// If not cached, test every number until one breaks.
		for (int a = 1; a < 999; a++) {
			string paddedNumber = a.ToString();
			while (paddedNumber.Length < 3) {
				paddedNumber = "0"+paddedNumber;
			}
			// The first number that fails to load sets the count to the one before it. If "001" is
			// missing, 0 is cached. The recursive call then returns from the cache.
			if (Resources.Load(name.Replace("***",paddedNumber)) == null) {
				resourceNumbers[name] = a-1;
				return resourceNumber(name);
			}
		}
		// Reached only when every number up to 998 loads. This result is not cached, so the next
		// call probes everything again.
		return 999; // If something went wrong.
	}
	public static string findRandomResource(string name) {
		// Picks a number from 1 to the count inclusive. With a count of 0 this is Range(1,1),
		// which returns 1, so a name that does not exist still comes back.
		int value = UnityEngine.Random.Range(1, resourceNumber(name)+1);
		string paddedNumber = value.ToString();
		while (paddedNumber.Length < 3) {
			paddedNumber = "0"+paddedNumber;
		}
		return name.Replace("***",paddedNumber);
	}
	public static T[] reverse<T>(T[] objects) {
		// Not a complicated function, but used a lot.
		T[] reversed = new T[objects.Length];
		// Returns a new array, and the input is left as it was.
		for (int a = 0; a < objects.Length; a++) {
			reversed[reversed.Length-1-a] = objects[a];
		}
		return reversed;
	}
	/// <summary>
	/// Converts an array to a list.
	/// </summary>
	/// <param name="list">The array.</param>
	/// <typeparam name="T">The type.</typeparam>
	public static List<T> arrayToList<T>(T[] list) {
		List<T> output = new List<T>();
		for (int a = 0; a < list.Length; a++) {
			output.Add(list[a]);
		}
		return output;
	}
	// This is a deterministic random shuffle.
	// Same list = same shuffle.
	// It's mainly used by enemies.
	public static List<T> shuffleJenkins<T>(List<T> list, string seed) {
		// The caller's list is copied first, so the input is never reordered.
		list = clone(list); // List var is a reference to a list in memory,
		// so what we do is clone the list. It's always best to return a new list
		// when modifying an array, but it can be important to clone lists.
		// They have goofy memory inconsistancies.
		int n = list.Count;
		while (n > 1) {
			n--;
			// Each swap position comes from the seed plus the current index. The same seed and the
			// same list length give the same order every time. For example, with n=3 the key is
			// seed+"_3" and k falls in 0..3.
			int k = jenkinsRange(seed+"_"+n,0,n+1);
			T value = list[k];
			list[k] = list[n];
			list[n] = value;
		}
		return list;
	}
	// Same as above, but completely random.
	// The .Next function means it's not deterministic.
	public static List<T> shuffle<T>(List<T> list) {
		
		list = clone(list); // List var is a reference to a list in memory,
		// so what we do is clone the list. It's always best to return a new list
		// when modifying an array, but it can be important to clone lists.
		// They have goofy memory inconsistancies.

		System.Random rng = new System.Random();
		int n = list.Count;
		while (n > 1) {
			n--;
			// Next(n+1) gives 0..n inclusive, which keeps this a Fisher-Yates shuffle. A new
			// System.Random is seeded from the clock, so two calls in quick succession can produce
			// the same order.
			int k = rng.Next(n + 1);
			T value = list[k];
			list[k] = list[n];
			list[n] = value;
		}
		return list;
	} 
	// Gets where the mouse is in the 3d world, useful for moving
	// objects towards the mouse mostly.
	public static Vector3 getMouseWorldPosition() {

		// Uses the first camera in the list, which must exist. The depth is set so the point lies
		// at world z = 10 for a camera looking along z.
		Camera camera = Camera.allCameras[0];
		Vector3 mouse = Input.mousePosition;
		mouse.z = 10 - camera.transform.position.z;
		return camera.ScreenToWorldPoint(mouse);

	}
	/// <summary>
	/// <para>The C# Api doesn't support collection assignment to other collections.</para>
	/// <para> This method fixes that.</para>
	/// </summary>
	/// <returns>The cloned list.</returns>
	/// <param name="list">List.</param>
	/// <typeparam name="T">The type.</typeparam>
	public static List<T> clone<T>(this List<T> list) {

		List<T> newList = new List<T>();
		foreach (T thing in list) {
			newList.Add(thing);
		}
		return newList;

	}
	/// <summary>
	/// Regular Jenkins hash checksum for a string
	/// </summary>
	/// <param name="str">String</param>
	public static uint jenkinsHash(string str) {

		uint hash;
		int i;
		// An empty string gives 0.
		for(hash = 0, i = 0; i < str.Length; ++i)
		{
			// uint arithmetic wraps silently here. The shifts and adds depend on that overflow.
			hash += str[i];
			hash += (hash<<10);
			hash ^= (hash>>6);
		}
		hash += (hash<<3);
		hash ^= (hash>>11);
		hash += (hash<<15);
		return hash;

	}
	/// <summary>
	/// <para> This function takes a strings, makes it a hash,</para>
	/// <para> and returns a value between two floats.</para>
	/// <para>The hash is always the same, making it deterministic. </para>
	/// </summary>
	/// <returns>The resulting value.</returns>
	/// <param name="str">String.</param>
	/// <param name="start">Starting num.</param>
	/// <param name="end">Ending num.</param>
	public static float jenkinsFloat(string str, float start, float end) {

		// A step of one millionth over [0,1), so the result lies in [start, end) and never reaches
		// end exactly.
		int val = jenkinsRange(str, 0, 1000000);
		float percent = val/(float)1000000.0;
		return start+percent*(end-start);

	} 
	/// <summary>
	/// <para>Exact same as above, but with integers.</para>
	/// <para>Possibly more practical.</para>
	/// </summary>
	/// <param name="str">String.</param>
	/// <param name="start">Starting num.</param>
	/// <param name="end">Ending num.</param>
	public static int jenkinsRange(string str, int start, int end) {
		
		if (start == end) {
			return start;
		}
		uint hash = jenkinsHash(str);
		int rangeLength = end-start;
		// The modulo of the unsigned hash keeps the result in [start, end), so end is excluded. If
		// end is less than start, the cast of the negative length to uint gives a huge divisor,
		// and the result can fall far outside the range.
		int randomInRange = (int)(hash%(uint)rangeLength);
		return start+randomInRange;

	}
	/// <summary>
	/// Checks if a string array contains a string.
	/// </summary>
	/// <param name="array">The array.</param>
	/// <param name="obj">The string to look for.</param>
	public static bool arrayContains(string[] array, string obj) {
		for (int a = 0; a < array.Length; a++) {
			if (array[a] == obj) {
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// <para>This function can make any GameObject a "tag,"</para>
	/// <para>becoming a bubbly text label instead of a visual object.</para>
	/// </summary>
	/// <param name="go">GameObject.</param>
	/// <param name="tag">Text to show up.</param>
	public static void setTag(GameObject go, string tag) {

		// Get the instance ID of the object being turned into a tag.
		int id = go.GetInstanceID();
		// Labels are keyed by the object's instance id. A second call only moves the existing
		// label and changes its text, and never makes a new one.
		if (tags.ContainsKey(id)) {
			// If it is already a tag, update the existing label.
			GameObject label = tags[id];
			label.transform.position = go.transform.position;
			TextMesh mesh = label.GetComponent("TextMesh") as TextMesh;
			mesh.text = tag;
		} else {
			// Otherwise convert it for the first time.
			GameObject tagLabel = UnityEngine.Object.Instantiate(GameObject.Find("TextBase")) as GameObject;
			tagLabel.transform.position = go.transform.position;
			tags[id] = tagLabel;
			TextMesh mesh = tagLabel.GetComponent("TextMesh") as TextMesh;
			mesh.text = tag;
		}

	}
	public static int currentUUID = 0; 
	/// <summary>
	/// A random value chosen once per run, so ids from different runs are unlikely to collide. The
	/// counter makes them unique within one run.
	/// </summary>
	public static string instanceIdentifier = UnityEngine.Random.Range(0.0f,1.0f).ToString();

	public static string getUniqueIdentifier() {
		currentUUID ++;
		return "UUUID_"+instanceIdentifier+"_"+currentUUID;
	}
	public static Vector3 randomBetweenVectors(Vector3 va, Vector3 vb) {
		Vector3 vc = va;
		vc.x = UnityEngine.Random.Range(va.x,vb.x);
		vc.y = UnityEngine.Random.Range(va.y,vb.y);
		vc.z = UnityEngine.Random.Range(va.z,vb.z);
		return vc;
	}
	
	/// <summary>
	/// <para>Requires a float, two limits,</para> 
	/// <para>and returns a float that is surely within those limits.</para>
	/// </summary>
	/// <returns>The float (see summary).</returns>
	/// <param name="i">The input float.</param>
	/// <param name="min">Minimum number.</param>
	/// <param name="max">Maximum number.</param>
	public static float lockFloat(float i, float min, float max) {

		if (i < min) {
			return min;
		} else if (i > max) {
			return max;
		}
		return i;

	}
	/// <summary>
	/// <para>This is exactly the same function as lockFloat,</para>
	/// <para>but for integers.</para>
	/// </summary>
	/// <returns>The locked int.</returns>
	/// <param name="i">The input int.</param>
	/// <param name="min">Minimum number.</param>
	/// <param name="max">Maximum number.</param>
	public static int lockInt(int i, int min, int max) {

		if (i < min) {
			return min;
		} else if (i > max) {
			return max;
		}
		return i;

	}
	/// <summary>
	/// <para>Makes a Vector3 where each value is the lowest of the same value</para>
	/// <para>in 2 other Vector3s.</para>
	/// </summary>
	/// <returns>The new Vector3.</returns>
	/// <param name="a">first vector.</param>
	/// <param name="b">second vector.</param>
	public static Vector3 Vector3Min(Vector3 a, Vector3 b) {

		Vector3 v = Vector3.zero;
		// Ties take b's value, which is equal anyway.
		if (a.x < b.x) {
			v.x = a.x;
		} else {
			v.x = b.x;
		}
		if (a.y < b.y) {
			v.y = a.y;
		} else {
			v.y = b.y;
		}
		if (a.z < b.z) {
			v.z = a.z;
		} else {
			v.z = b.z;
		}
		return v;

	}
	/// <summary>
	/// <para>Makes a Vector3 where each value is the highest of the same value</para>
	/// <para>in 2 other Vector3s.</para>
	/// </summary>
	/// <returns>The new Vector3.</returns>
	/// <param name="a">first vector.</param>
	/// <param name="b">second vector.</param>
	public static Vector3 Vector3Max(Vector3 a, Vector3 b) {

		Vector3 v = Vector3.zero;
		if (a.x < b.x) {
			v.x = b.x;
		} else {
			v.x = a.x;
		}
		if (a.y < b.y) {
			v.y = b.y;
		} else {
			v.y = a.y;
		}
		if (a.z < b.z) {
			v.z = b.z;
		} else {
			v.z = a.z;
		}
		return v;

	}
	/// <summary>
	/// Divides two vectors each value-to-value.
	/// </summary>
	/// <param name="a">The first Vector3.</param>
	/// <param name="b">The second Vector3.</param>
	public static Vector3 divideVectors(Vector3 a, Vector3 b) {

		// A zero component in b gives infinity or NaN.
		return new Vector3(a.x/b.x,a.y/b.y,a.z/b.z);

	}
	/// <summary>
	/// Multiplies two vectors each value-to-value.
	/// </summary>
	/// <param name="a">The first Vector3.</param>
	/// <param name="b">The second Vector3.</param>
	public static Vector3 multiplyVectors(this Vector3 a, Vector3 b) {

		return new Vector3(a.x*b.x,a.y*b.y,a.z*b.z);

	}
	public static string generateGUID() {
		ShortGuid guid = ShortGuid.NewGuid();
		return guid.ToString();
	}
	public static string generateMD5(string input)
	{
		// Step 1, calculate MD5 hash from input
		MD5 md5 = System.Security.Cryptography.MD5.Create();
		// ASCII encoding turns non-ASCII characters into '?' before hashing.
		byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
		byte[] hash = md5.ComputeHash(inputBytes);
		// Step 2, convert byte array to hex string
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < hash.Length; i++)
		{
			// Two uppercase hex digits per byte, so an MD5 gives 32 characters.
			sb.Append(hash[i].ToString("X2"));
		}
		return sb.ToString();
	}
	public static string getRandomString(int length) {
		// length is ignored. The result is whatever ShortGuid produces.
		return generateGUID();
	}
	public static string values = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXY";
	public static float Vector3MinSize(Vector3 vec) {
		float X = Mathf.Abs(vec.x);
		float Y = Mathf.Abs(vec.y);
		float Z = Mathf.Abs(vec.z);
		return Mathf.Min(X,Y,Z);
	}

	/**////////////////////////////
	// Important Error Catching //
	/**////////////////////////////
	
	// debugFilePath
	//
	// This generates a path to log into based on the desktop folder.
	// It appends .txt to the end, so if you have a string that has
	// a file extension already for whatever reason it'll look weird, but
	// this is a convenience method.
	public static string debugFilePath(string name="UTODebug") {
		// Any name containing "/" is treated as a full path and used as it is, with no ".txt"
		// added.
		if (name.Contains("/")) {
			return name;
		}
		string folder = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
	    return folder+"/"+name+".txt";
	}

	// The standard file write function, no additions.
	// It assumes a default FileMode of Append, so it adds to the
	// end of the file instead of overwriting it.
	public static void writeStringToFile(string str, string path, FileMode fm = FileMode.Append) {

		FileStream file = File.Open(path, fm);
		// Writing string as a file by adding characters to a file.
		for (int i = 0; i < str.Length; i++) {
			// Each char is cast to one byte, so characters beyond 255 lose their high bits. No
			// encoding is applied.
			file.WriteByte((byte)str[i]);
		}
		file.Close();

	}

	// Wrapper for writeStringToFile that assumes the default append filemode.
	public static void writeStringToDebugFile(string str, string path="UTODebug") {

		// Writes happen only when the config flag is on and the game is running inside the editor.
		if (!GameConfig.debugWritingEnabled) {
			return;
		}

		if (!Application.isEditor) {
			return;
		}

		writeStringToFile(str,debugFilePath(path), FileMode.Append);

	}

	public static void clearDebugFile(string path="UTODebug") {

		File.Delete(debugFilePath(path));

	}

	/**////////////////
	// RANDOM STUFF //
	/**////////////////

	// Color mul 2X /
	// A strange thing that works really well for lighting.
	// Not sure if it's different from Color.Lerp.
	// Note: Used in light code. Important.
	public static Color multiplyColors2x(Color a, Color b) {
		// Channels can exceed 1. For example, 0.8 times 0.8 times 2 gives 1.28.
		return new Color(
			a.r*b.r*2.0f,
			a.g*b.g*2.0f,
			a.b*b.b*2.0f,
			a.a+b.a/2.0f
			);
	}

	// Create point /
	// this is a debug tool mainly used for Vector3 validation.
	public static void createDebugPoint(Vector3 pos) {

		GameObject obj = GameObject.CreatePrimitive(PrimitiveType.Cube);
		// CreatePrimitive adds no rigidbody, so this only removes one if it is present.
		UnityEngine.Object.DestroyImmediate(obj.rigidbody);
		obj.transform.position = pos;

	}

	// ReadFile /
	// Reads a file. Seems to work.
	// Used for... sprites. Yep.
	public static string readFile(string relativePath) {

		// relativePath is appended with no separator, so it needs a leading slash.
		string path = Directory.GetCurrentDirectory() + relativePath;
		StreamReader reader = File.OpenText(path);
		return reader.ReadToEnd();

	}

	// Fix angle /
	// Makes sure an angle value is as wanted.
	// Really useful everywhere.
	public static float fixAngle(float a) {
		// The result lies in [0, 360]. An exact 360 stays 360 rather than becoming 0. Very large
		// inputs loop once per 360 degrees.
		while (a < 0) {
			a += 360;
		}
		while (a > 360) {
			a -= 360;
		}
		return a;
	}

	// Distance /
	// A convenience function to find distance between two points.
	public static float distance(float x, float y, float x2, float y2) {
		return Vector2.Distance(new Vector2(x,y),new Vector2(x2,y2));
	}

	// Angle Distance /
	// This finds the distance between two angles. For example,
	// @ anglea|170
	// @ angleb|-178
	// the distance is 12, because they're on eachother's ends.
	public static float angleDistance(float anglea, float angleb) {
		
		// The remainder keeps the difference below 360 and folding keeps it at most 180. For
		// example, 170 and -178 give 348, which folds to 12.
		float distance = Mathf.Abs(anglea-angleb)%360;
		if (distance > 180) {
			distance = 360-distance;
		}
		return distance;

	}

	// Angle Between /
	// This is a convenience method for figuring out if
	// an angle is between two other angles.
	public static bool angleBetween(float angle, float low, float high) {
		while (angle < 0) {
			angle += 360;
		}
		while (angle > 360) {
			angle -= 360;
		}
		// Both bounds are exclusive. The range is not wrapped, so low must be below high, and an
		// arc that crosses 0 is never matched.
		return angle > low && angle < high;
	}

	// Draw Bounds
	// Draws a visual representation of a bounds.
	public static void drawBounds(Bounds b)
	{
		Vector3 xExtent = Vector3.right * b.extents.x;
		Vector3 yExtent = Vector3.up * b.extents.y;
		
		Vector3 c = b.center;
		
		// Only the XY rectangle through the centre is drawn. The z extent is ignored.
		Debug.DrawLine(c - xExtent - yExtent, c + xExtent - yExtent);
		Debug.DrawLine(c - xExtent + yExtent, c + xExtent + yExtent);
		Debug.DrawLine(c - xExtent - yExtent, c - xExtent + yExtent);
		Debug.DrawLine(c + xExtent - yExtent, c + xExtent + yExtent);
	}
	// The key of all the cached FieldInfos.
	public static Dictionary<string,FieldInfo> cachedFields = new Dictionary<string,FieldInfo>();
	// FieldInfo Get /
	// A variation of the FieldInfo function that caches variables
	// to be retrieved for faster access.
	public static FieldInfo getFieldInfo (object obj, string field) {

		// The key is the type's short name joined directly to the field name. Different types with
		// the same short name share entries. A field that is not found caches null, and that null
		// is returned from then on.
		var key = obj.GetType().Name+field;
		if (cachedFields.ContainsKey(key)) {
			return cachedFields[key];
		} else {
			// The recursive call is answered from the cache just filled.
			cachedFields[key] = obj.GetType().GetField(field);
			return getFieldInfo(obj, field);
		}
		
	}

	
	// Fix string for URL /
	// Keeps only the symbols that are possible in an URL.
	public static string fixStringForURL(string ins) {
		var all = "ABCDEFGHIJKLMNOPQRSTUVWXYZ abcdefghijklmnopqrstuvwxyz0123456789-._~:/?[]@!$'()*+,end";
		var result = string.Empty;
		for(var i = 0; i < ins.Length; i++) {
			var thisChar = ins.Substring(i, 1);
			if (all.Contains(thisChar))
				result += thisChar;
		}
		return result;
	}
	// Rotate Vector3 /
	// Gives a new Vector3 that rotates a previous one.
	public static Vector3 rotateVectorY (Vector3 vec, float angle) {
		var rad = angle * Mathf.PI/180;

		Vector3 v = new Vector3();
		
		// Rotates in the XZ plane about the Y axis. A positive angle turns +x toward +z.
		v.x = Mathf.Cos(rad) * vec.x - Mathf.Sin(rad) * vec.z;
		v.y = vec.y;
		v.z = Mathf.Sin(rad) * vec.x + Mathf.Cos(rad) * vec.z;
		return v;
	}

	// Set X
	public static Vector3 setX(Vector3 inv, float x) {
		inv.x = x;
		return inv;
	}

	// Set Y
	public static Vector3 setY(Vector3 inv, float y) {
		inv.y = y;
		return inv;
	}

	// Set Z
	public static Vector3 setZ(Vector3 inv, float z) {
		inv.z = z;
		return inv;
	}

	// Check if a Vector3 if broken
	public static bool isNanOrInfinity(this Vector3 vec) {
		// NaN is the only value not equal to itself.
		if (vec.x != vec.x || vec.y != vec.y || vec.z != vec.z) {
			return true;
		}
		// Only an infinite value, or a very large float whose spacing exceeds 1, is unchanged by
		// adding 1. Such large finite values are reported as broken too.
		if (vec.x == vec.x + 1 || vec.y == vec.y + 1 || vec.z == vec.z + 1) {
			return true;
		}
		return false;
	}

	// Vector3 closeness
	public static bool vectorClose(this Vector3 a, Vector3 b) {

		var R = a-b;
		var T = 0.001f; 
		// Each component difference must be within 0.001 inclusive.
		return !(R.x < -T || R.x > T || R.y < -T || R.y > T || R.z < -T || R.z > T);
	}

	public static PhysicMaterial clonePhysicsMaterial(PhysicMaterial mat) {
		var r = new PhysicMaterial();
		r.dynamicFriction = mat.dynamicFriction;
		r.dynamicFriction2 = mat.dynamicFriction2;
		r.staticFriction = mat.staticFriction;
		r.staticFriction2 = mat.staticFriction2;
		r.frictionDirection = mat.frictionDirection;
		r.frictionDirection2 = mat.frictionDirection2;
		r.bounceCombine = mat.bounceCombine;
		r.frictionCombine = mat.frictionCombine;
		r.bounciness = mat.bounciness;
		return r;
	}
}
