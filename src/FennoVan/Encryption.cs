using System.Text;

namespace FennoVan
{
	/// <summary>
	/// The adapter's sign-in encoding. The credential string is the user name and password joined
	/// by ':' ("" when both are empty); it is sent as its UTF-8 bytes, each XORed with the key
	/// bytes below in turn (byte i with Key[i % Key.Length]). The encoding is symmetric: encoding
	/// the encoded bytes again gives the original. The settings keep the encoded credential
	/// (UserNamePassword); the adapter decodes what it receives and compares it with the
	/// credential it was given.
	/// </summary>
	public static class Encryption
	{
		public const char Separator = ':';
		private static readonly byte[] Key = Encoding.ASCII.GetBytes("BfAdapterSecurity");

		public static byte[] EncryptBytes(string Text)
		{
			return Transform(Encoding.UTF8.GetBytes(Text ?? ""));
		}

		public static string DecryptBytes(byte[] Bytes)
		{
			return Encoding.UTF8.GetString(Transform(Bytes ?? new byte[0]));
		}

		public static string GetUserNamePassword(string UserName, string Password)
		{
			if (UserName == "" && Password == "")
				return "";
			return UserName + Separator + Password;
		}

		public static byte[] EncryptUserNamePassword(string UserName, string Password)
		{
			return EncryptBytes(GetUserNamePassword(UserName, Password));
		}

		/// <summary>
		/// Splits the stored credential (App.Settings.Data.UserNamePassword) back into user name
		/// and password; both stay "" when none is stored.
		/// </summary>
		public static void DecryptUserNamePassword(ref string UserName, ref string Password)
		{
			string UserNamePassword = DecryptBytes(App.Settings.Data.UserNamePassword);
			int Index = UserNamePassword.IndexOf(Separator);
			if (Index < 0)
				return;
			UserName = UserNamePassword.Substring(0, Index);
			Password = UserNamePassword.Substring(Index + 1);
		}

		private static byte[] Transform(byte[] Bytes)
		{
			var Result = new byte[Bytes.Length];
			for (int i = 0; i < Bytes.Length; i++)
				Result[i] = (byte)(Bytes[i] ^ Key[i % Key.Length]);
			return Result;
		}
	}
}
