/*
 * UI button handlers that read this GameObject's name as an integer index and pass it, with this
 * transform, to the matching singleton. The name must be numeric, or int.Parse throws.
 */
using UnityEngine;
using UnityEngine.UI;
public class Select : MonoBehaviour {
    public Text _text;
    public void SelectIconPlayer() {
        Statistic.instance.SetIcon(int.Parse(gameObject.name), transform);
    }
    public void SelectTextureDrone() {
        InstallTexture.instance.Select(int.Parse(gameObject.name), transform);
    }
    public void SelectIconAlliance() {
        NetworkAsync.Alliance.AllianceUI.instatnce.SelectIcon(int.Parse(gameObject.name), transform);
    }
    public void SelectGraffiti() {
        DecalController.instance.SelectDecal(this);
    }
    public void SetGraffiti(int value) {
        // A count of 1 or less shows an empty label, so SetGraffiti(1) followed by GetGraffiti()
        // returns 0.
        _text.text = value > 1 ? value.ToString() : string.Empty;
    }
    public int GetGraffiti() {
        return int.Parse(_text.text != string.Empty ? _text.text : "0");
    }
}
