/*
 * Declares a plain container of six numeric header fields, with no behaviour.
 */
using UnityEngine;

internal class MessageHeader { public ushort length; public ushort type; public uint srcID; public uint dstID; public uint sequence; public uint checksum; }
