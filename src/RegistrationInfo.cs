using System;

namespace App.Ui
{
	/// <summary>
	/// What a registration request sends: product, edition, version, user name, e-mail, key and
	/// this machine's id.
	/// </summary>
	public class RegistrationInfo
	{
		public string Product;
		public string Edition;
		public string Version;
		public string Name;
		public string Email;
		public string Key;
		public string MachineId;

		public RegistrationInfo(string product, string edition, string version, string name, string email, string key, string machineId)
		{
			this.Product = product;
			this.Edition = edition;
			this.Version = version;
			this.Name = name;
			this.Email = email;
			this.Key = key;
			this.MachineId = machineId;
		}

		/// <summary>
		/// The values as a form-encoded request body; a null value is sent empty.
		/// </summary>
		public string ToQuery()
		{
			string[] names = { "product", "edition", "version", "name", "email", "key", "machine" };
			string[] values = { Product, Edition, Version, Name, Email, Key, MachineId };
			string query = "";
			for (int i = 0; i < names.Length; i++)
				query += (i == 0 ? "" : "&") + names[i] + "=" + Uri.EscapeDataString(values[i] ?? "");
			return query;
		}
	}
}
