using UnityEngine;

public class MaterialSwitcher : MonoBehaviour
{
    public enum Mode
    {
        ColorDodge,
        GrayScale
    }

    public Mode mode;

    public Material SwitchMaterial;
	Material sourceMaterial;

	tk2dBaseSprite sprite;
    bool isSwitched;

	void Awake()
	{
		sprite = GetComponent<tk2dBaseSprite>();
		sourceMaterial = sprite.GetCurrentSpriteDef().material;
	}

	void Start()
	{
		sprite.SpriteChanged += obj => 
		{
			if(isSwitched)
			{ // workaround
				Switch(false);
				Switch(true);
			}
		};
	}

    void compute_uv1()
    {
        Mesh mesh = GetComponent<MeshFilter>().sharedMesh;
        Vector2[] origUvs = mesh.uv;

        //Переберем значения UV, чтобы получить их границы
        Vector2 minUv = Vector2.one;
        Vector2 maxUv = Vector2.zero;
        foreach (Vector2 uv in origUvs)
        {
            //Найдем левый нижний угол UV.
            //Если
            //он лежит левее и/или ниже, чем в предыдущую итерацию, то запомним его.
            if (uv.x < minUv.x || uv.y < minUv.y) minUv = uv;

            //Точно так же найдем и правый верхний угол UV.
            if (uv.x > maxUv.x || uv.y > maxUv.y) maxUv = uv;
        }

        //Теперь так же, как и прежде, пересчитаем UV, чтобы они оказались «внутри»
        //квадрата [0;1]x[0;1].
        Vector2[] uv2 = new Vector2[origUvs.Length];
        for (int i = 0; i < origUvs.Length; i++)
            uv2[i] = new Vector2(Mathf.InverseLerp(minUv.x, maxUv.x, origUvs[i].x),
            Mathf.InverseLerp(minUv.y, maxUv.y, origUvs[i].y));

        //Запишем полученный результат в меш.
        mesh.uv2 = uv2;

        mesh.Optimize(); // recomended by unity3d team
    }

    public void Switch(bool forword)
    {
        if (isSwitched == forword) return;
        isSwitched = forword;

        if (mode == Mode.ColorDodge)
        {
            compute_uv1();
        }

        if (forword == true)
        {
			sourceMaterial = sprite.GetCurrentSpriteDef().material;

			if(SwitchMaterial.mainTexture != sourceMaterial.mainTexture)
				SwitchMaterial.mainTexture = sourceMaterial.mainTexture;
			
            GetComponent<Renderer>().material = SwitchMaterial;
        }
        else
        {
            GetComponent<Renderer>().material = sourceMaterial;
        }
    }
}
