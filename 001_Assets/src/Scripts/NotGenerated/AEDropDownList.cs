using UnityEngine;
using ALTEVEL;
using System.Collections.Generic;
using TMPro;

[ExecuteInEditMode]
public class AEDropDownList : MonoBehaviour {

	// Unity Editor Properties
	public Vector2 size_pixels = new Vector2(8, 2);
	public Vector2 margins_pixels = new Vector2(1, 1);
	public Color color_normal = Color.white;
	public Color color_pressed = Color.yellow;
	public Color color_selected = Color.red;
	public tk2dSlicedSprite background;
	public TextMeshPro itemSample;
	public bool localized;
	
	[SerializeField]
	string[] items = new string[]{ "placeholder"};

	public voidInt del_OnSelectedIndexChanged;

	[SerializeField]
	int selectedIndex;

	[SerializeField, HideInInspector]
	List<TextMeshPro> textMeshes = new List<TextMeshPro>();
	
	public int SelectedIndex {
		get{ return Mathf.Clamp(selectedIndex, 0, items.Length - 1); }
		set{
			int new_index = Mathf.Clamp(value, 0, items.Length - 1);
			if (del_OnSelectedIndexChanged != null && selectedIndex != new_index ) {
				del_OnSelectedIndexChanged(new_index);
			}
			selectedIndex = new_index;
			generate_text_meshes ();
		}
	}

	public string SelectedValue{
		get{
			return items[selectedIndex];
		}
	}
	
	Vector2 itemSize;
	BoxCollider2D collider;
	
	int itemsCount = 1;
	int indexDown;
	bool downInside;
	bool upAsButton;
	bool folded = true;
	Camera cam;

	
	void Reset(){
		init();
	}
	
	void Awake(){
		for (var tr = transform; cam == null && tr != null; tr = tr.parent) {
			cam = tr.GetComponent<Camera>();
		}
		if (cam == null) {
			Utils.print("Dropdownlist didn't find a parent camera!");
		}
		
		init ();
		generate_text_meshes ();
	}
	
	void Update(){
		if(tk2dUIManager.Instance.InputEnabled && Input.GetMouseButtonDown(0) && !folded && !downInside){
			indexDown = selectedIndex;
			OnMouseUpAsButton();
		}
	}
	
	void OnMouseDown(){
		if (!tk2dUIManager.Instance.InputEnabled) { return; }
		downInside = true;
		indexDown = folded ? SelectedIndex : getSelectedItem();
		if(!folded){ textMeshes[indexDown].color = color_pressed; }
	}
	
	void OnMouseUp(){
		if (!tk2dUIManager.Instance.InputEnabled) { return; }
		if(!upAsButton && !folded){ textMeshes[indexDown].color = indexDown == selectedIndex ? color_selected : color_normal; }
		upAsButton = false;
		downInside = false;
	}
	
	void OnMouseUpAsButton(){
		if (!tk2dUIManager.Instance.InputEnabled) { return; }
		upAsButton = true;
		
		folded = !folded;
		if (folded) {
			itemsCount = 1;
			init ();
			SelectedIndex = indexDown;
		} else {
			itemsCount = items.Length;
			init ();
			SelectedIndex = indexDown;
		}
	}

	void init(){
		if (collider == null) {
			collider = GetComponent<Collider2D>() as BoxCollider2D;
		}

		size_pixels.x = Mathf.Abs(size_pixels.x);
		size_pixels.y = Mathf.Abs(size_pixels.y);
		margins_pixels.x = Mathf.Abs(margins_pixels.x);
		margins_pixels.y = Mathf.Abs(margins_pixels.y);

		itemSize = new Vector2(size_pixels.x - (margins_pixels.x * 2), size_pixels.y - (margins_pixels.y * 2));
		
		background.dimensions = new Vector2(size_pixels.x, (itemSize.y * itemsCount) + (margins_pixels.y * 2));
		
		collider.offset = new Vector2(0, -0.5f * ((itemSize.y * itemsCount) + (margins_pixels.y * 2))) * R.pixelToUnitCoef;
		collider.size = new Vector2(size_pixels.x - (margins_pixels.x * 2), (itemSize.y * itemsCount)) * R.pixelToUnitCoef;
		
		itemSample.transform.localPosition = new Vector3(
			R.pixelToUnitCoef * (-(0.5f * itemSize.x)),
			R.pixelToUnitCoef * (-(margins_pixels.y + (0.5f * (itemSize.y)))),
			0
			);

		itemSample.color = color_normal;
		itemSample.text = items[0];
	}
	
	void generate_text_meshes(){
		init ();
		while (itemsCount > textMeshes.Count) {
			var newMesh = textMeshes.Count == 0 ? itemSample : Instantiate(itemSample) as TextMeshPro;
			newMesh.transform.parent = transform;
			newMesh.transform.localPosition = new Vector3(
				R.pixelToUnitCoef * (-(0.5f * itemSize.x)),
				R.pixelToUnitCoef * (-(margins_pixels.y + ((textMeshes.Count + 0.5f) * itemSize.y))),
				0
				);
			textMeshes.Add(newMesh);
		}
		while (itemsCount < textMeshes.Count) {
			var deleteMesh = textMeshes[textMeshes.Count - 1];
			if (Application.isPlaying) {
				Destroy(deleteMesh.gameObject);
			} else {
				DestroyImmediate(deleteMesh.gameObject);
			}
			textMeshes.RemoveAt(textMeshes.Count - 1);
		}
		
		for (int i = 0; i < textMeshes.Count; i++) {
			textMeshes[i].text = localized ? LocalLang.findTextWithStringId(items[folded ? selectedIndex : i]) : items[folded ? selectedIndex : i];
			if (i != 0) {
				textMeshes[i].GetComponent<Renderer>().enabled = !folded;
			}
			textMeshes[i].color = folded ? color_normal : i == selectedIndex ? color_selected : color_normal;
		}
	}

	int getSelectedItem(){
		return Mathf.Clamp(Mathf.FloorToInt(Mathf.Abs(transform.InverseTransformPoint(cam.ScreenToWorldPoint(Input.mousePosition)).y) / (collider.size.y / items.Length)), 0, items.Length - 1);
	}
	
	public void SetItems(string[] items, int selected = 0){
		if (items != null && items.Length != 0) {
			this.items = items;
		}
		selectedIndex = selected;
		generate_text_meshes ();
	}
}
