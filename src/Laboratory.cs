/*
 * Registers the scene's laboratory as the static instance in Awake and with ControlGame in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class Laboratory : MonoBehaviour
{
	public static Laboratory instance;

	private void Awake()
	{
		instance = this;
	}

	private void Start()
	{
		ControlGame.instance.SetLaboratory(this);
	}
}
