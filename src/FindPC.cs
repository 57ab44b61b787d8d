using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The "+N" label of loot taken from a PC, console or server: it rises from the looted object
/// through the FallowImg on the same prefab, then removes itself.
/// </summary>
public class FindPC : MonoBehaviour
{
    [SerializeField] private Text text;
    /// <summary>
    /// Icons: 0 crypto, 1 info.
    /// </summary>
    [SerializeField] private GameObject[] icon;
    [SerializeField] private float speed = 60;
    [SerializeField] private float lifeTime = 1.5f;

    private FallowImg fallow;

    /// <summary>
    /// type 0 nothing found, 1 crypto, 2 info.
    /// </summary>
    public void SetData(Transform target, int type, int value)
    {
        fallow = GetComponent<FallowImg>();
        fallow.target = target;
        text.text = "+" + value;
        for (int i = 0; i < icon.Length; i++)
        {
            icon[i].SetActive(i == type - 1);
        }
        Destroy(gameObject, lifeTime);
    }

    void Update()
    {
        fallow.offset += speed * Time.deltaTime;
    }
}
