/*
 * Gives each fog renderer its own copy of the fog material, tinted with fogColor and given the
 * scroll speeds, both in play mode and in the editor.
 */
using UnityEngine;

[ExecuteInEditMode()]
[RequireComponent(typeof(MeshRenderer))]
public class BattleFog : MonoBehaviour {

    public Color fogColor;
    public Material fogMaterial;
    public float speedX;
    public float speedY;

    void OnEnable() {
        // Cloning keeps the color and speed changes off the shared material asset.
        Material newMat = (Material)Instantiate(fogMaterial);
        newMat.color = fogColor;
        newMat.name = fogMaterial.name + "_clone";
        newMat.SetFloat("_SpeedX", speedX);
        newMat.SetFloat("_SpeedY", speedY);
        GetComponent<Renderer>().material = newMat;
    }

    void Update () {
	}
}
