/*
 * Drone abilities that keep all their state on the DroneController cached in Awake: lightning
 * bolts to tracked objects, a proximity scan that places on-screen arrows, and looting of nearby
 * targets into the player inventory. Bolts are created, moved and destroyed through objsElectro
 * and matched by the target's instance ID, so callers must pass the same GameObject to all three
 * calls. SetTarget and RemoveTarget maintain the loot list, and LootUpdate walks it. MyUpdate and
 * LootUpdate have no timing of their own and do work only when called.
 */
using System.Collections.Generic;
using DigitalRuby.LightningBolt;
using UnityEngine;

public class DroneAbility : MonoBehaviour
{
    DroneController instance;


    private void Awake()
    {
        instance = GetComponent<DroneController>();
    }

    public void CreateElectro(GameObject obj)
    {
        // The Grenade/Electro prefab is loaded on first use and kept on the controller, so later
        // calls reuse it.
        if (instance.prefabElectro == null)
        {
            instance.prefabElectro = Resources.Load("Grenade/Electro") as GameObject;
        }
        GameObject electro = Instantiate(instance.prefabElectro);
        LightningBoltScript bolt = electro.GetComponent<LightningBoltScript>();
        // The bolt runs from the drone to where the target is now; UpdateElectro has to be called
        // for it to follow a moving target.
        bolt.StartObject = instance.gameObject;
        bolt.EndPosition = obj.transform.position;
        ListBolt _bolt = new ListBolt();
        _bolt.id = obj.GetInstanceID();
        _bolt.bolt = bolt;
        instance.objsElectro.Add(_bolt);
    }

    
    public void DestroyElectro(GameObject obj)
    {
        if (instance != null)
        {
            for (int i = 0; i < instance.objsElectro.Count; i++)
            {
                if (instance.objsElectro[i].id == obj.GetInstanceID())
                {
                    Destroy(instance.objsElectro[i].bolt.gameObject);
                    instance.objsElectro.RemoveAt(i);
                }
            }
        }
    }

    public void UpdateElectro(GameObject obj)
    {
         if (instance != null)
        {
            for (int i = 0; i < instance.objsElectro.Count; i++)
            {
                if (instance.objsElectro[i].id == obj.GetInstanceID())
                {
                    instance.objsElectro[i].bolt.EndPosition = obj.transform.position;
                }
            }
        }
    }

    public void MyUpdate()
    {
        // The sphere radius is the scan projector's orthographicSize, so resizing the projector
        // changes the scan range.
        Collider[] hits = Physics.OverlapSphere(instance.transform.position, instance.projectorScan.orthographicSize, (int)instance.maskScanner);
        for (int i = 0; i < hits.Length; i++)
        {
            // The else-if chain gives each collider at most one arrow, checked in this order; an
            // ItemFind with yesItem false or a disabled ServerEnemy ends the chain without trying
            // later types.
            if (hits[i].GetComponent<EnemyController>() != null)
            {
                Scan(hits[i].GetComponent<EnemyController>().head,FallowImg.TypeImg.Enemy);
            }else if (hits[i].GetComponent<ItemFind>() != null)
            {
                if (hits[i].GetComponent<ItemFind>().yesItem)
                {
                    Scan(hits[i].GetComponent<ItemFind>().headObj,FallowImg.TypeImg.Item);
                }
            }else if (hits[i].GetComponent<Turret>() != null)
            {
                Scan(hits[i].GetComponent<Turret>().head,FallowImg.TypeImg.Enemy);
            }else if (hits[i].GetComponent<ServerEnemy>() != null)
            {
                if (hits[i].GetComponent<ServerEnemy>().enabled)
                {
                    Scan(hits[i].GetComponent<ServerEnemy>().head, FallowImg.TypeImg.Server);
                }
            }else if (hits[i].transform.root.GetComponent<ControlConsole>() != null)
            {
                if (hits[i].transform.root.GetComponent<ControlConsole>().enabled)
                {
                    Scan(hits[i].transform.root.GetComponent<ControlConsole>().head,FallowImg.TypeImg.Server);
                }
            }else if (hits[i].transform.root.GetComponent<CameraEnemy>() != null)
            {
                Scan(hits[i].transform.root.GetComponent<CameraEnemy>().Head(),FallowImg.TypeImg.Camera);
            }
        }
    }

    void Scan(Transform target, FallowImg.TypeImg _type)
    {
        CanvasFallow.instance.CreateArrow(target, _type);
    }

    public void SetTarget(Transform target)
    {
        instance.listWardrobe.Add(target);
    }
    public void RemoveTarget(Transform target)
    {
        instance.listWardrobe.Remove(target);
    }

    public void LootUpdate()
    {
        for (int j = 0; j < instance.listWardrobe.Count; j++)
        {
            // Only targets within 8 world units are looted.
            if (Vector3.Distance(instance.listWardrobe[j].position,instance.transform.position)<=8)
            {
                if (InventaryControll.ChecFreeCell("InventaryPlayer_"))
                {
                    // The loot target is a child, and its parent holds the ItemFind with the
                    // item's name and count.
                    ItemFind item = instance.listWardrobe[j].transform.parent.GetComponent<ItemFind>();
                    // The item goes into the first free cell that FreeCellNumber reports; the
                    // source is then emptied and its arrow removed.
                    InventaryControll.SetCell("InventaryPlayer_",InventaryControll.FreeCellNumber("InventaryPlayer_"),item.nameItem
                        ,item.numberItem,false);
                    SetLine(instance.listWardrobe[j].transform);
                    item.nameItem = string.Empty;
                    item.numberItem = 0;
                    item.taked = false;
                    CanvasFallow.instance.DestroyArrow(instance.listWardrobe[j]);
                }
                else
                {
                    // onceMessage is cleared after the first full-inventory hit, so the message
                    // shows at most once while it stays false.
                    if (instance.onceMessage)
                    {
                        LevelUI.instance.MessageScreen(LocalizationManager.GetWord("NotCellBank"),instance.transform,2);
                    }
                    instance.onceMessage = false;
                }
            }
        }
    }

    void SetLine(Transform target)
    {
        GameObject line = Instantiate(instance.prefabLine, target.position, Quaternion.identity);
        line.GetComponent<LootLineController>().Set(instance.transform);
    }
    [System.Serializable]
    public class ListBolt
    {
        public int id;
        public LightningBoltScript bolt;
    }
}
