/*
 * Furniture button that tells a short tap from a long press. A tap calls
 * CreateFurniture.instance.Use. Holding for more than one second closes that panel and opens a
 * sale panel with a price taken from saved data. The openPanel flag stops the release after a long
 * press from also counting as a tap.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButCreateFurniture : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IEventSystemHandler
{
    private int index;
    public int id;

    [SerializeField]
    private GameObject img;
    [SerializeField]
    private Text textName;

    private bool openPanel;
    private float timer;
    private bool down;

    public void Use()
    {
        // After a long press, openPanel is still true here, so the tap action is skipped.
        if (!openPanel)
        {
            CreateFurniture.instance.Use(index, id);
        }
        down = false;

        print("index: " + index);
    }

    public void SetData(string id, int index)
    {
        // Throws if id is not an integer text; the name lookup below uses the original string.
        this.id = int.Parse(id, CultureInfo.InvariantCulture);
        this.index = index;

        textName.text = BaseSaveSystem.BaseSaveControl.GetName(id);
        textName.transform.SetAsLastSibling();
    }

    public void SetImg(bool value)
    {
        img.SetActive(value);
    }

    public void OnPointerDown(PointerEventData dat)
    {
        down = true;
        timer = 0;
    }

    public void OnPointerUp(PointerEventData dat)
    {
        down = false;
        openPanel = false;
    }

    private void Update()
    {
        if (down)
        {
            timer += Time.deltaTime;
            // Time is counted only while the button is held; OnPointerDown resets it to zero.
            if (timer > 1)
            {
                openPanel = true;
                CreateFurniture.instance.Close();
                int price = BaseSaveSystem.BaseSave.GetInt("PriceObj" + id, false);
                // A stored price of 0 gives 1500; otherwise half is offered, using integer
                // division, so 801 becomes 400.
                CreateFurniture.instance.OpenSalePanel(price == 0 ? 1500 : price / 2, index, id);
                down = false;
            }
        }
    }
}
