/*
 * Holds a video zone's id string and type, set by the constructor.
 */
using System;

public class ADCVideoZone
{
	public ADCVideoZoneType zoneType;
	public string zoneId = String.Empty;
	public ADCVideoZone(String newZoneId, ADCVideoZoneType newVideoZoneType)
	{
		zoneId = newZoneId;
		zoneType = newVideoZoneType;
	}
}
