// Stand-in for Photon (ExitGames.Client.Photon.PhotonPeer): the custom-type registry that Protocol.Serialize/Deserialize use.
using System;

namespace ExitGames.Client.Photon
{
	public delegate byte[] SerializeMethod(object customObject);
	public delegate object DeserializeMethod(byte[] serializedCustomObject);

	public class PhotonPeer
	{
		// False when the type or the code is already taken, like Photon.
		public static bool RegisterType(Type customType, byte code, SerializeMethod serializeMethod, DeserializeMethod constructor)
		{
			return Protocol.TryRegisterType(customType, code, serializeMethod, constructor);
		}
	}
}
