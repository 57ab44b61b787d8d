using UnityEngine;

/// <summary>
/// Registers itself with ControlGame in Start, after every Awake has run, so ControlGame.instance
/// should already be set.
/// </summary>
public class BaseDrones : MonoBehaviour
{
    public static BaseDrones instance;

    private void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        ControlGame.instance.SetBaseDrones(this);
    }
}
