/*
 * Buffers this transform's world position per frame; RecordController sizes the buffer with
 * SetArray, fills it with SetFrame and reads it with GetArray.
 */
using UnityEngine;


public class RecordMove : MonoBehaviour {
    RecordController.Position[] array;
    int current;

void Start()
{
    RecordController.instance.SetObj(this);
    
}

public void SetArray(int value)
{
  array=new RecordController.Position[value];
}

public void SetFrame(int frame)
{
        array[frame] = RecordController.SetPosition(transform.position);    
}


public RecordController.Position[] GetArray()
{
return array;
}

}
