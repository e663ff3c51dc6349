/*
 * Serializable level data: a list of road cells, each with grid x and y, road type, rotation, an
 * optional prop with its organ or portal index, and a decoration name.
 */
using System.Collections.Generic;

// 关卡地图，由 MapGameControl 通过 JsonUtility 从 Scenes/MapScene/Maps 读取
[System.Serializable]
public class Map
{
    public List<Road> roads;
}

// 地图上的一格：道路、道具和装饰物
[System.Serializable]
public class Road
{
    public enum PropType { none, start, end, organ, organSwitch, portalIn, portalOut, roadblock }

    public int x;
    public int y;
    public string roadType = "";
    public int rotate;
    public PropType propType;
    public int organIndex;
    public int portalIndex;
    public string decorateName = "";
}
