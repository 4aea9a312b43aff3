/*
 * Converts objects to and from BinaryFormatter bytes, raw or as Base64 text, through one static
 * formatter shared by all four methods. Its ProtocolBinder resolves each type name while a stream
 * is read and rejects types outside this assembly and a few core namespaces.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace EZProtocol
{
    /// <summary>
    /// 序列化功能
    /// </summary>
	public class Serialize
	{
		/// <summary>
		/// 编码
		/// </summary>
		private static System.Text.Encoding _Encode = System.Text.Encoding.UTF8;

        private static BinaryFormatter formatter = new BinaryFormatter { Binder = new ProtocolBinder() };  
 
		/// <summary>
		/// 对象序列化为string
		/// </summary>
		/// <param name="obj">对象</param>
		/// <returns>序列化之后的string</returns>
		public static string ToString(object obj)
		{
            using (MemoryStream ms = new MemoryStream())
            {
                // Sets a process-wide environment variable on every call, before serializing; the
                // From methods do not set it.
                System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");  
                formatter.Serialize(ms, obj);

                // Base64 turns every 3 bytes into 4 characters, so a 30-byte payload becomes a
                // 40-character string that FromString reverses.
                string retVal = System.Convert.ToBase64String(ms.ToArray());
                ms.Close();

                return retVal;
            }
		}

        public static byte[] ToByteArray(object obj)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");  
                formatter.Serialize(ms, obj);
                byte[] val = ms.ToArray();
                ms.Close();

                return val;
            }
        }

		/// <summary>
		/// 反序列化字符串为对象
		/// </summary>
		/// <param name="str">要被反序列化的字符串</param>
		/// <returns>反序列化之后的对象</returns>
		public static object FromString(string str)
		{
            object retVal = null;
            // A null or non-Base64 string throws here, before any deserializing starts.
            byte[] t = System.Convert.FromBase64String(str);

            using (MemoryStream ms = new MemoryStream(t))
            {
                // The caller casts the result to the expected class; a type the binder refuses
                // ends the read with SerializationException.
                retVal = formatter.Deserialize(ms);
            }

            return retVal;
		}

        public static object FromByteArray(byte[] ba)
        {
            object retVal = null;

            using (MemoryStream ms = new MemoryStream(ba))
            {
                retVal = formatter.Deserialize(ms);
            }

            return retVal;
        }

        /// <summary>
        /// 只允许反序列化协议类型及基础类型
        /// </summary>
        private sealed class ProtocolBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // A name that can't be resolved gives null and is rejected the same way as a
                // disallowed type.
                Type type = Type.GetType(typeName + ", " + assemblyName);
                if (type == null || !IsAllowed(type))
                {
                    throw new SerializationException("不允许反序列化的类型: " + typeName);
                }
                return type;
            }

            private static bool IsAllowed(Type type)
            {
                if (type.IsArray)
                {
                    // Arrays are judged by element type, so int[][] unwraps twice down to int.
                    return IsAllowed(type.GetElementType());
                }

                if (type.IsGenericType)
                {
                    // For List<CityInfo>, each argument must pass first; the generic type itself
                    // then still goes through the assembly checks below.
                    foreach (Type arg in type.GetGenericArguments())
                    {
                        if (!IsAllowed(arg))
                        {
                            return false;
                        }
                    }
                }

                if (type.Assembly == typeof(Serialize).Assembly)
                {
                    return true;
                }

                if (type.Assembly != typeof(object).Assembly)
                {
                    return false;
                }

                if (typeof(Delegate).IsAssignableFrom(type) || type.Name.EndsWith("SerializationHolder"))
                {
                    return false;
                }

                // Only these three namespaces pass, so String and Int32 are accepted while
                // System.IO or System.Reflection types are not.
                return type.Namespace == "System"
                    || type.Namespace == "System.Collections"
                    || type.Namespace == "System.Collections.Generic";
            }
        }
	}
}
