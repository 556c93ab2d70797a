/*
 * Gives a map region a selectable look. Start clones the region's child UITexture into a hidden
 * copy drawn with an outline shader, and selection shows that copy while shifting the region in z.
 * OnClickArea both selects the region and reports whether a world point falls inside its texture
 * bounds. SetColorGrayed swaps the texture's material for a gray one and back. Start must have
 * found a UITexture before selection or graying is used, since both rely on the objects it sets
 * up.
 */
using UnityEngine;

public class MapArea : MonoBehaviour {

	private  UITexture			m_picture = null;
	private GameObject			m_pictureCopy;
	private Material			m_PicOldMat;
	private Material			m_PicSelectMat;
	private Material			m_PicGrayedMat;
	private const string		m_strSelectShader = "Custom/Unlit - OutEdge";
	private const string		m_strGrayedShader = "Custom/Unlit - ColorGrayed";

	public Color				m_PiexlColor = Color.white;
	public Color				m_OutLineColor = Color.yellow;
	private float				m_f32EdgeSize = 0.01f;
	private bool				m_bIsSelect = false;
	private float				m_picZSize = 0;

	private Vector2				m_size = Vector2.one;


	void Start ()
	{
		// Only the first UITexture found on this object or its children is used.
		m_picture = gameObject.GetComponentInChildren<UITexture> ();

		if(null != m_picture)
		{
			//	原图大小
			Bounds m_bounds;
			m_bounds = NGUIMath.CalculateRelativeWidgetBounds(m_picture.transform);

			m_size.x = m_bounds.size.x;
			m_size.y = m_bounds.size.y;

			m_PicOldMat = m_picture.material;
			// The clone keeps the original's parent and scale and sits one z unit off it, so the
			// outlined image lines up with the original.
			GameObject uitextureObj = (GameObject)GameObject.Instantiate(m_picture.gameObject);

			uitextureObj.transform.parent		= m_picture.transform.parent;
			uitextureObj.transform.localPosition = m_picture.transform.localPosition + new Vector3(0,0,1);
			uitextureObj.transform.localScale	= m_picture.transform.localScale;
			m_pictureCopy =uitextureObj;
			m_pictureCopy.SetActive(false);

			if(null == m_PicSelectMat)
			{
				// Shader.Find returns null for a shader not included in the build, so both custom
				// shaders must ship with it.
				Shader shader = Shader.Find(m_strSelectShader);
				m_PicSelectMat = new Material(shader);
			}
			
			m_PicSelectMat.mainTexture = m_picture.mainTexture;
			m_PicSelectMat.SetVector("_LineColor",m_OutLineColor);
			m_PicSelectMat.SetFloat("_OffValue",m_f32EdgeSize);

			UITexture outtext = m_pictureCopy.GetComponent<UITexture>();
			outtext.material = m_PicSelectMat;
		}


		// This starting z is the resting depth that SetSelect returns to.
		m_picZSize = this.transform.localPosition.z;

	}
	
	void OnClick()
	{

	}

	/// <summary>
	/// The flag is ignored, and any call deselects.
	/// </summary>
	void OnMapAreaUnSelect(bool sel)
	{
		SetSelect(false);
	}


	public bool OnClickArea(Vector3 worldpos)
	{
		// Selection happens before the hit test, so the region is selected even when the point
		// misses and the call returns false.
		SetSelect(true);

		if(m_picture && m_picture.mainTexture)
		{
			//	原图大小
			
			Bounds m_bounds;
			
			m_bounds = NGUIMath.CalculateAbsoluteWidgetBounds(m_picture.transform);
			
			m_size.x = m_bounds.size.x;
			m_size.y = m_bounds.size.y;

			Vector3 hitCoord = m_picture.transform.InverseTransformPoint(worldpos);

			// The hit test runs only for a centre pivot; any other pivot returns false. It
			// compares the world point with absolute bounds: with bounds from (0,0) to (100,50),
			// the point (30,20) is inside and gives true.
			if(m_picture.pivot == UIWidget.Pivot.Center)
			{
				// 检测范围
				if(worldpos.x >= m_bounds.min.x && worldpos.x <= m_bounds.max.x &&
				   worldpos.y >= m_bounds.min.y && worldpos.y <= m_bounds.max.y)
				{
					float x = (worldpos.x - m_bounds.min.x) / m_size.x;
					float y = (worldpos.y - m_bounds.min.y) / m_size.y;
				
					return true;
				}
			}
		
		}
		return false;
	}

	void SetSelect(bool sel)
	{
		// A call with the state it already has is ignored, so z is never shifted twice.
		if(sel == m_bIsSelect) return;
		m_bIsSelect = sel;
		
		if(sel)
		{
			Vector3 pos = this.transform.localPosition;
			// With a resting z of 5, the selected region moves to z 3, and deselecting restores 5.
			pos.z = m_picZSize - 2;
			this.transform.localPosition = pos;

			m_pictureCopy.SetActive(true);
			
		}else
		{
			Vector3 pos = this.transform.localPosition;
			pos.z = m_picZSize ;
			this.transform.localPosition = pos;
			m_pictureCopy.SetActive(false);
		}
	}


	public void SetColorGrayed(bool grayed)
	{
		if(grayed)
		{
			// The gray material is built once and reused. Ungraying restores the material saved in
			// Start.
			if(null == m_PicGrayedMat)
			{
				Shader shader = Shader.Find(m_strGrayedShader);
				m_PicGrayedMat = new Material(shader);
			}

			
			m_picture.material = m_PicGrayedMat;
		}else
		{
			m_picture.material = m_PicOldMat;
		}
	}
}
