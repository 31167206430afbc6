/*
 * Writes ArrayLists with BinaryFormatter into the project's Resources folder and reads them back
 * as TextAsset resources. A binder limits deserialization to a fixed set of types.
 */
using UnityEngine;
using System.Collections;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public class SavePedestriansToFile
{
    private string path = "./Assets/Resources/";
    public static string PEDESTRIAN_DATA = "PedestrianWaypoints";
    public static string WAYPOINT_LIST_DATA = "WaypointListData";

    public void Start()
    {
    }

    public void Save(ArrayList lst, string fileName)
    {
        BinaryFormatter bf = new BinaryFormatter();
        // The path is relative to the process working directory, and File.Create replaces an
        // existing file.
        FileStream file = File.Create(path + fileName);
        bf.Serialize(file, lst);
        file.Close();
        Debug.Log("File saved!");
    }


    public ArrayList Load(string fileName)
    {
        BinaryFormatter bf = new BinaryFormatter();
        bf.Binder = new WaypointDataBinder();
        byte[] b = Resources.Load<TextAsset>(fileName).bytes;
        ArrayList lst2 = (ArrayList)bf.Deserialize(new MemoryStream(b));
        // Only the copied bytes are kept, so the TextAsset itself can be unloaded.
        Resources.UnloadUnusedAssets();
        return lst2;
    }

    sealed class WaypointDataBinder : SerializationBinder
    {
        /// <summary>
        /// object[] is included because an ArrayList stores its items in an internal object array.
        /// </summary>
        static readonly System.Type[] allowedTypes =
        {
            typeof(ArrayList), typeof(object[]), typeof(PedestrianWaypointData), typeof(WaypointsListData), typeof(int[,,])
        };

        /// <summary>
        /// Matches on the full type name only and ignores the assembly. Any other type throws,
        /// which stops Deserialize.
        /// </summary>
        public override System.Type BindToType(string assemblyName, string typeName)
        {
            foreach (System.Type allowed in allowedTypes)
            {
                if (allowed.FullName == typeName)
                {
                    return allowed;
                }
            }
            throw new SerializationException("Unexpected type in waypoint data: " + typeName);
        }
    }
}
