using System;
using System.Text.Json;
using System.Text.Json.Serialization;

/// <summary>
/// The serializable form of WorseFloat, for predefined data: a float kept masked in memory. The
/// default value reads 0.
/// </summary>
[Serializable]
[JsonConverter(typeof(CWorseFloat.JsonForm))]
public struct CWorseFloat
{
	// Data assets hold the plain number.
	public class JsonForm : JsonConverter<CWorseFloat>
	{
		public override CWorseFloat Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
		{
			return reader.TokenType == JsonTokenType.String ? float.Parse(reader.GetString(), System.Globalization.CultureInfo.InvariantCulture) : reader.GetSingle();
		}

		public override void Write(Utf8JsonWriter writer, CWorseFloat value, JsonSerializerOptions options)
		{
			writer.WriteNumberValue((float)value);
		}
	}

	private int mMasked;
	private int mKey;

	public CWorseFloat(float value)
	{
		mKey = WorseKey.Next();
		mMasked = BitConverter.SingleToInt32Bits(value) ^ mKey;
	}

	public static implicit operator float(CWorseFloat v)
	{
		return BitConverter.Int32BitsToSingle(v.mMasked ^ v.mKey);
	}

	public static implicit operator CWorseFloat(float v)
	{
		return new CWorseFloat(v);
	}

	public static implicit operator WorseFloat(CWorseFloat v)
	{
		return new WorseFloat((float)v);
	}

	public override string ToString()
	{
		return ((float)this).ToString();
	}
}
