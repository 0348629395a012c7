namespace Jackpot
{
	/// <summary>
	/// A device system property as read, and whether its value is one a real device has
	/// (false when it is the mark of an emulator).
	/// </summary>
	public class DeviceProperty
	{
		public DeviceProperty(string key, string value, bool isValid)
		{
			Key = key;
			Value = value;
			IsValid = isValid;
		}

		public string Key { get; private set; }

		public string Value { get; private set; }

		public bool IsValid { get; private set; }
	}
}
