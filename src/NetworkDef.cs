/*
 * Defines a 20-byte header's field sizes and offsets, plus buffer size and reconnect and expiry
 * intervals.
 */
using UnityEngine;

public static class NetworkDef
{
	public const int HDR_LENGTH_SIZE = 2;
	public const int HDR_TYPE_SIZE = 2;
	public const int HDR_SRC_ID_SIZE = 4;
	public const int HDR_DST_ID_SIZE = 4;
	public const int HDR_SEQUENCE_SIZE = 4;
	public const int HDR_CHECKSUM_SIZE = 4;

	/// <summary>
	/// Offsets accumulate field sizes: 0, 2, 4, 8, 12, 16.
	/// </summary>
	public const int HDR_LENGTH_OFFSET = 0;
	public const int HDR_TYPE_OFFSET = 2;
	public const int HDR_SRC_ID_OFFSET = 4;
	public const int HDR_DST_ID_OFFSET = 8;
	public const int HDR_SEQUENCE_OFFSET = 12;
	public const int HDR_CHECKSUM_OFFSET = 16;

	/// <summary>
	/// Equals checksum offset 16 plus its 4 bytes.
	/// </summary>
	public const int HDR_SIZE = 20;
	public const int BUF_SIZE = 512 * 1024;	// 0.5 M
	public const int RECONNECT_INTERVAL_SECONDS = 10;	// 重连间隔时间
	public const int RESPONSE_EXPIRE_SECONDS = 10;	// 过期时间
}
