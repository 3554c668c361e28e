/// <summary>
/// Holds a channel's id, entrance base URL and bundle id. The parameterless constructor reads them
/// from the first three lines of a text asset loaded through AssetLoader and ignores any later
/// lines. The other constructor sets them directly.
/// </summary>
public class ChannelInfo
{
	#region Field
	const string _FILE_NAME = "C";
	const string _FILE_EXT = ".txt";
	#endregion

	#region Constructor
	public ChannelInfo()
	{
		var content = AssetLoader.LoadText(_FILE_NAME);
		using (var reader = new System.IO.StringReader(content))
		{
			string lineStr;
			int lineIndex = 0;
			while ((lineStr = reader.ReadLine()) != null)
			{
				++lineIndex;
				switch (lineIndex)
				{
				case 1:
					// int.Parse throws if the first line is not a plain integer, so a malformed
					// file fails construction.
					this.ChannelId = int.Parse(lineStr);
					break;

				case 2:
					this.EntranceBaseUrl = lineStr;
					break;

				case 3:
					this.BundleId = lineStr;
					break;
				}
			}
		}
	}

	public ChannelInfo(int channelId, string entranceBaseUrl, string bundleId)
	{
		this.ChannelId = channelId;
		this.EntranceBaseUrl = entranceBaseUrl;
		this.BundleId = bundleId;
	}
	#endregion

	#region Property
	public int ChannelId { get; protected set; }
	public string EntranceBaseUrl { get; protected set; }
	public string BundleId { get; protected set; }
	#endregion
}
