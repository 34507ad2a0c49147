using System;
using System.IO;
using ProtoBuf.Meta;

namespace Common.Util
{
	/// <summary>
	/// Reads and writes the game and chat packets (the [ProtoContract] classes of Protocol and
	/// ChatProtocol) through protobuf-net's runtime model, which builds each packet's layout from its
	/// attributes the first time the type is seen.
	/// </summary>
	public class ProtocolSerializer
	{
		private static readonly RuntimeTypeModel s_model = RuntimeTypeModel.Default;

		public void Serialize(Stream dest, object value)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			s_model.Serialize(dest, value);
		}

		/// <summary>
		/// value is an existing instance to merge into, or null for a new one. An empty stream gives
		/// a packet with every field at its default.
		/// </summary>
		public object Deserialize(Stream source, object value, Type type)
		{
			return s_model.Deserialize(source, value, type);
		}
	}
}
