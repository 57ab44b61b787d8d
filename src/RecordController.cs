/*
 * Records the world positions of registered RecordMove objects once per Update for a fixed number
 * of frames, then writes them all to record.dat with BinaryFormatter. Each RecordMove registers
 * itself through SetObj. The Start coroutine then sizes every object's buffer, allocates one
 * ArrayPos slot per object and starts recording after a second. When frame reaches maxLenghtArray,
 * Update saves once and stops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public class RecordController : MonoBehaviour {

public static RecordController instance;
    
public bool record;
public int frame;
List<RecordMove> objs = new List<RecordMove>();
public int maxLenghtArray=20;
ArrayPosition arrayPosition=new ArrayPosition();
[System.Serializable]
public class ArrayPosition{
    public ArrayPos[] arrayPos;
}
[System.Serializable]
public class ArrayPos{
    public Position[] position;
    public string name="X";
}  
[System.Serializable]
public class Position
{
    public float x;
    public float y;
    public float z;
}     
void Awake()
{
    instance=this;
}

public void SetObj(RecordMove value)
{
objs.Add(value);
}

IEnumerator Start()
{
yield return new WaitForEndOfFrame();


  // Only objects registered by the end of the first frame get a buffer and a slot, and SaveData
  // pairs slot a with objs[a], so both counts must match.
  for(int a=0;a<objs.Count;a++)
  {
      objs[a].SetArray(maxLenghtArray);

  }
arrayPosition.arrayPos=new ArrayPos[ objs.Count];
yield return new WaitForSeconds(1);
    record=true;
}


void Update()
{
    if(record)
    {
        // With maxLenghtArray 20, frames 0 to 19 fill over 20 Updates and the 21st Update saves.
        if(frame<maxLenghtArray)
        {
            for(int a=0;a<objs.Count;a++)
            {
            objs[a].SetFrame(frame);

            }
            frame++;
        }
        else
        {
            print("END RECORD");
          Save();
          record=false;
        }
    }
}

public static Position SetPosition(Vector3 vector)
{
    Position pos=new Position();
    pos.x=vector.x;
    pos.y=vector.y;
    pos.z=vector.z;
    return pos;
}
 public void Save() {
        Stream streamFile = null;
        BinaryFormatter bf = new BinaryFormatter();
        // FileMode.Create replaces any earlier recording at this path.
        streamFile = File.Open(Application.persistentDataPath + "/" + "record.dat", FileMode.Create);
        // arrayPosition is only filled from the object buffers here, so this must run before
        // Serialize.
        SaveData();
        bf.Serialize(streamFile, arrayPosition);
        streamFile.Close();
    }

public void SaveData()
{
    for(int a=0;a<arrayPosition.arrayPos.Length;a++)
    {
    if(arrayPosition.arrayPos[a]==null)
        arrayPosition.arrayPos[a]=new ArrayPos();
    arrayPosition.arrayPos[a].position=new Position[maxLenghtArray];
    arrayPosition.arrayPos[a].position=objs[a].GetArray();  
    }

}


}
