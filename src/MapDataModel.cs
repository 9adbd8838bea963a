using System;

/// <summary>
/// One online map of OnlineMapList.
/// </summary>
[Serializable]
public class MapDataModel
{
}
