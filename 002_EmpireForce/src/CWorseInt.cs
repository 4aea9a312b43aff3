using System;
using System.Text.Json;
using System.Text.Json.Serialization;

/// <summary>
/// The serializable form of WorseInt, for predefined data: an int kept masked in memory. The
/// default value reads 0.
/// </summary>
[Serializable]
[JsonConverter(typeof(CWorseInt.JsonForm))]
public struct CWorseInt
{
	// Data assets hold the plain number.
	public class JsonForm : JsonConverter<CWorseInt>
	{
		public override CWorseInt Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
		{
			return reader.TokenType == JsonTokenType.String ? int.Parse(reader.GetString(), System.Globalization.CultureInfo.InvariantCulture) : reader.GetInt32();
		}

		public override void Write(Utf8JsonWriter writer, CWorseInt value, JsonSerializerOptions options)
		{
			writer.WriteNumberValue((int)value);
		}
	}

	private int mMasked;
	private int mKey;

	public CWorseInt(int value)
	{
		mKey = WorseKey.Next();
		mMasked = value ^ mKey;
	}

	public static implicit operator int(CWorseInt v)
	{
		return v.mMasked ^ v.mKey;
	}

	public static implicit operator CWorseInt(int v)
	{
		return new CWorseInt(v);
	}

	public override string ToString()
	{
		return ((int)this).ToString();
	}
}
