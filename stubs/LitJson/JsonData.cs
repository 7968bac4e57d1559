// Stand-in for the game's customised LitJson (not the original library): parsed JSON read by key.
using System.Globalization;
using System.Text.Json;

namespace LitJson
{
	public class JsonData
	{
		readonly JsonElement element;

		public JsonData(JsonElement element)
		{
			this.element = element;
		}

		public JsonData this[string key]
		{
			get { return new JsonData(element.GetProperty(key)); }
		}

		public static explicit operator float(JsonData data)
		{
			if (data.element.ValueKind == JsonValueKind.String) return float.Parse(data.element.GetString(), CultureInfo.InvariantCulture);
			return data.element.GetSingle();
		}

		public static explicit operator string(JsonData data)
		{
			return data.element.ValueKind == JsonValueKind.String ? data.element.GetString() : data.element.GetRawText();
		}

		public override string ToString()
		{
			return (string)this;
		}
	}
}
