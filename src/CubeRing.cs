/// <summary>
/// Serializable record of one maze ring: its ID, radius and cube slot count.
/// </summary>
[System.Serializable]
public class CubeRing
{
    public int RingID;
    public int Radius;
    public int Cubes;
    public CubeRing(int _ringid, int _radius, int _cubes)
    {
        RingID = _ringid;
        Radius = _radius;
        Cubes = _cubes;        
    }
}
