/*
 * Legion battle map layer. It requests region info, hands each listed region record to the slot at
 * the same index and closes the rest, builds the schedule label from "next", and tracks record
 * mode. A press is resolved by sampling m_tex2D under the pointer and matching the pixel to each
 * MapArea colour; the release then calls that slot's OnClickArea unless a drag happened. Zoom
 * buttons and dragging move and scale m_targetTran through correctPos, which keeps the map
 * covering the screen. Slots call back into IsOccupited and FindMapName; IsOccupited reads the
 * last reply kept in m_JsData.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class LegionsBattle : UILayer
{
	public Texture2D 				m_tex2D;
	public LegionBattleInterface_MapData [] m_objMapData;
	public UISprite					m_ScalebtnSpr;//完整视野按钮的主体
	public GameObject				m_MaxScale;//整体按钮
	public GameObject				m_MinScale;//个体按钮
	/// <summary>
	/// Decides which icon and which scale OnMagnifyButton switches to next.
	/// </summary>
	bool							m_isMagnify=false;

	public GameObject				m_btnRecords;
	/// <summary>
	/// True while slots show record buttons. m_btnRecords is hidden in that mode, and OnPress and
	/// OnBackButton test the button rather than this flag.
	/// </summary>
	private bool					m_bRecord;


	public float		m_f32MaxSizeScale = 2.0f;
	
	public float		m_f32DragValue = 1.0f;
	
	public Transform	m_targetTran;
	
	Vector2 			m_BaseTexSize = Vector2.zero;

	public bool			m_lockDrag = true;

	private UICamera	m_Camera;

	/// <summary>
	/// Current scale of m_targetTran. correctPos divides the measured bounds by it to get the
	/// unscaled map size.
	/// </summary>
	private	float		m_sizeScale = 1.0f;
	
	public Color		m_OutLineColor = Color.blue;

	/// <summary>
	/// Set by every OnDrag, even when dragging is locked, and cleared on release, so a drag's
	/// release is not taken as a click.
	/// </summary>
	private bool		m_bDrag;

	private MapArea		m_objSelectMap;

	private JsonData	m_JsData;

	public UILabel legionBattleTimeInfo;//军团战时间信息的文字
	/// <summary>
	/// Maps region Id to map name for the "next" schedule. It is emptied once it holds 10 entries,
	/// before a reply's entries are added.
	/// </summary>
	Dictionary<string ,string> m_dicMapInfo=new Dictionary<string, string>();//地图id或者地图名的存储

	protected override void OnLoad(UISystem.Navigation op)
	{
		// The UICamera is looked up once, from the camera that renders this layer.
		if (m_Camera == null) {
			Camera cam			= NGUITools.FindCameraForLayer(gameObject.layer);
			m_Camera			= cam.GetComponent<UICamera>();
		}
		for (int i = 0; i < m_objMapData.Length; i++) {
			MapArea mapNode = m_objMapData[i].gameObject.GetComponent<MapArea>();
			mapNode.m_OutLineColor			= m_OutLineColor;
		}
		
		op.startLoading = true;
		// startLoading shows the loading indicator, which OnAckLegionAttackInfo closes.
		GameServer.Instance.Request("legionattack.php?do=info", null, OnAckLegionAttackInfo);
	}

	protected override void OnRefresh(UISystem.Navigation op)
	{
		Refresh();
	}

	/// <summary>
	/// Assumes a previous info reply has set m_JsData; with no "info" key the second loop covers every region.
	/// </summary>
	public void Refresh(){
		GameServer.Instance.Request("legionattack.php?do=info", null, OnAckLegionAttackInfo);
		// Slots are reset from the previous reply right away, before the new reply arrives and
		// runs Init on them again.
		UISystem.Instance.StartLoading(gameObject);
		m_btnRecords.SetActive(true);
		if (!m_bRecord) {
			if (m_JsData.Contains("info") && m_JsData["info"].IsArray) {
				for (int i=0; i<m_JsData["info"].Count; ++i) {
					m_objMapData[i].SetRecordActive(false);
				}
			} 
			for (int i=ListedCount(m_JsData); i<m_objMapData.Length; ++i) {
				m_objMapData[i].SetRecordActive(false);
			}
		}
	}
	
	/// <summary>
	/// The number of regions in the reply's "info" list; 0 when the reply has no list.
	/// </summary>
	private static int ListedCount(JsonData data)
	{
		return data.Contains("info") && data["info"].IsArray ? data["info"].Count : 0;
	}

	public string FindMapName(string id){
		return Singleton<MapDataBase>.Instance.GetMapData(id).Name;
	}
	
	private void OnAckLegionAttackInfo(GameServer.Response res)
	{
		UISystem.Instance.OnLoadOK(gameObject);
		if (!res.Success || res.NetError)
		{
			// A failed or errored request leaves the layer.
			UISystem.Instance.Backward(gameObject);
			return;
		}
		if (m_dicMapInfo.Count == 10)
			m_dicMapInfo.Clear();
		m_JsData	= res.Data;
		if (res.Data.Contains("info") && res.Data["info"].IsArray) {
			for (int i=0; i<res.Data["info"].Count; ++i) {
				m_dicMapInfo[res.Data["info"][i]["Id"].ToString()] = Singleton<MapDataBase>.Instance.GetMapData(res.Data["info"][i]["Id"].ToString()).Name;
				// Region i of "info" goes to slot i by position, together with the shared player
				// record "uinfo".
				m_objMapData[i].Init(res.Data["info"][i], res.Data["uinfo"]);
			}
		} 
		
		for (int i=ListedCount(res.Data); i<m_objMapData.Length; ++i) {
			m_objMapData[i].SetOpenFlag(false);
		}

		legionBattleTimeInfo.text=string.Empty;
		if (res.Data.Contains ("next") && res.Data ["next"].IsArray) {
			int i=res.Data["next"].Count;
			for(int j=0;j<i;j++)
			{
				// Each line is the map name and Time separated by two spaces, with a newline
				// between lines but none after the last.
				legionBattleTimeInfo.text+=m_dicMapInfo[res.Data["next"][j]["Id"].ToString ()]+"  "+res.Data["next"][j]["Time"].ToString ();
				if(j<i-1)
					legionBattleTimeInfo.text+="\n";
			}
		}
		// The label's parent is hidden when the text is empty.
		legionBattleTimeInfo.transform.parent.gameObject.SetActive (legionBattleTimeInfo.text!=string.Empty);
		if (m_bRecord) {
			// Init turned the record buttons off, so record mode is applied again.
			OnClickRecords();
		}

	}
	
	//点击地图后 arty数据刚好是是用这张图片绘制颜色的值
	void OnPress( bool isPressed )
	{
		// Presses are ignored in record mode.
		if (!m_btnRecords.activeSelf) {
			return;
		}
		if ( isPressed ) {
			if ( Input.GetMouseButtonDown(0) && m_tex2D != null ) {
				Camera cam = m_Camera.cachedCamera;
				Vector3 mousePos = cam.ScreenToViewportPoint( Input.mousePosition );
				Vector3 localpos = m_targetTran.localPosition;
				float localScale = m_targetTran.localScale.x;
				// The pointer is projected at the map's depth from the camera, then converted into
				// m_targetTran's local space.
				Vector3 vectorPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, Vector3.Distance(m_targetTran.position, cam.transform.position));
				Vector3 clickPos = cam.ScreenToWorldPoint( vectorPos);
				Vector3 localClick = m_targetTran.InverseTransformPoint( clickPos );
				Bounds bd =  NGUIMath.CalculateRelativeWidgetBounds(transform, m_targetTran);	
				Vector2 minToCenter = Vector2.zero;
				minToCenter.x = bd.center.x - bd.min.x;
				minToCenter.y = bd.center.y - bd.min.y;
				Vector2 centerToClick = Vector2.zero;
				centerToClick.x = localClick.x * localScale;
				centerToClick.y = localClick.y * localScale;
				Vector2 uv = Vector2.zero;
				// Example: bounds 1000 by 500 centred at the origin and a local click at (100, 50)
				// with scale 1 give (500+100)/1000 = 0.6 and (250+50)/500 = 0.6.
				uv.x = (minToCenter + centerToClick).x / bd.size.x;
				uv.y = (minToCenter + centerToClick).y / bd.size.y;

				if ( uv.x < 0 || uv.x > 1 || uv.y < 0 || uv.y > 1) {
					Debug.Log("------------");
					return;
				}
				Color color = m_tex2D.GetPixel((int)(uv.x * m_tex2D.width), (int)(uv.y * m_tex2D.height));
				// Pure black pixels belong to no region.
				if(color.r == color.g && color.g == color.b  && color.r == 0.0f)
					return;
				for (int i = 0; i < m_objMapData.Length; ++i) {
					MapArea mapNode = m_objMapData[i].gameObject.GetComponent<MapArea>();
					// The area is selected even when its slot is closed, so the release still
					// shows the closed notice. Only open areas get MapArea.OnClickArea on press.
					if (mapNode != null && comparisonColor(mapNode.m_PiexlColor, color)) {
						m_objSelectMap = mapNode;
						if (m_objSelectMap.gameObject.GetComponent<LegionBattleInterface_MapData>().GetOpenFlag())
							mapNode.OnClickArea(clickPos);
					}
				}
			}
		}
		else
		{
			// Every child receives OnMapAreaUnSelect on release, before the selected slot handles
			// its click.
			base.gameObject.BroadcastMessage("OnMapAreaUnSelect", false, SendMessageOptions.DontRequireReceiver);
			if (!m_bDrag && m_objSelectMap != null && m_objSelectMap != null) {
				m_objSelectMap.gameObject.GetComponent<LegionBattleInterface_MapData>().OnClickArea();
				m_objSelectMap = null;
			}
			m_bDrag = false;
		}
	}
	
	void OnDrag(Vector2 delta)
	{
		if (!m_lockDrag) {
			// Drag deltas are scaled by m_f32DragValue and corrected at the current scale, so the
			// map keeps covering the screen.
			Vector3 vec_move = correctPos(new Vector3(
				delta.x * m_f32DragValue, delta.y * m_f32DragValue, m_sizeScale));
			Vector3 pos = m_targetTran.localPosition;
			pos.x += vec_move.x;
			pos.y += vec_move.y;
			m_targetTran.localPosition = pos;
		}
		m_bDrag = true;
	}

	public bool IsOccupited(string legionId){
		// Linear scan of the last reply's "info" list for the given LegionId.
		for (int i=0; i<m_JsData["info"].Count; ++i) {
			if (legionId == m_JsData["info"][i]["LegionId"].ToString()) {
				return true;
			}
		}
		return false;
	}


	void OnBackButton()
	{
		// With the records button showing, back leaves the layer; in record mode it only exits
		// record mode.
		if (m_btnRecords.activeSelf) {
			UISystem.Instance.Backward(gameObject);
		} else {
			m_bRecord = false;
			m_btnRecords.SetActive(true);
			if (m_JsData.Contains("info") && m_JsData["info"].IsArray) {
				for (int i=0; i<m_JsData["info"].Count; ++i) {
					m_objMapData[i].SetRecordActive(false);
				}
			} 
			for (int i=ListedCount(m_JsData); i<m_objMapData.Length; ++i) {
				m_objMapData[i].SetRecordActive(false);
			}
		}
	}

	//放大缩小按钮
	void OnMagnifyButton()
	{
		if(m_isMagnify)
		{
			// Scale 0 is raised by correctPos to the smallest scale at which the map fills the
			// screen height.
			setScale(0);
			m_ScalebtnSpr.spriteName="round_fangda";
		}
		else
		{
			setScale(m_f32MaxSizeScale);
			m_ScalebtnSpr.spriteName="round_suoxiao";
		}
		m_isMagnify=!m_isMagnify;
	}
	
	void OnMaxScale()
	{
		setScale(m_f32MaxSizeScale);
		m_isMagnify=true;
		m_MaxScale.SetActive(false);
		m_MinScale.SetActive(true);
	}
	
	void OnMinScale()
	{
		setScale(0f);
		m_isMagnify=false;
		m_MaxScale.SetActive(true);
		m_MinScale.SetActive(false);
	}

	private void OnClickRecords()
	{
		m_bRecord = true;
		m_btnRecords.SetActive(false);
		if (m_JsData.Contains("info") && m_JsData["info"].IsArray) {
			for (int i=0; i<m_JsData["info"].Count; ++i) {
				m_objMapData[i].SetRecordActive(true);
			}
		} 
		// Unlisted slots are passed false, which closed slots ignore.
		for (int i=ListedCount(m_JsData); i<m_objMapData.Length; ++i) {
			m_objMapData[i].SetRecordActive(false);
		}
	}

	private void OnContractionButton()
	{
	}

	public void setScale(float scale)
	{
		if ( m_targetTran == null ) {
			return;
		}
		float scaleSize = scale;
		// Zero is replaced with 0.0001 so a positive scale is passed on; correctPos then raises it
		// to the fit-height minimum.
		if ( scaleSize == 0 )
			scaleSize = 0.0001f;
		Vector3 newPos = correctPos(new Vector3(0, 0, scaleSize));
		// Position is reset to the centre, and only the corrected scale is kept.
		m_targetTran.localPosition = Vector3.zero;
		m_sizeScale = newPos.z;
		m_targetTran.localScale= new Vector3(newPos.z, newPos.z, 1);
	}
	
	public Vector3 correctPos(Vector3 off)
	{
		Vector3 pos = off;
		
		Bounds bd =  NGUIMath.CalculateRelativeWidgetBounds(transform, m_targetTran);
		// Dragging is unlocked unless the requested scale would leave the map shorter than the
		// screen.
		m_lockDrag = false;
		float newScale = off.z;
		UIRoot root = NGUITools.FindInParents<UIRoot>(this.gameObject);
		// Visible width in UI units is manualHeight times the camera's aspect times its
		// orthographic size. For example, 640 * 1136 / 640 * 1 = 1136.
		float screenWidth = (float)root.manualHeight * (float)m_Camera.GetComponent<Camera>().pixelWidth
				/ m_Camera.GetComponent<Camera>().pixelHeight * m_Camera.GetComponent<Camera>().orthographicSize;
		// Example: bounds 800 high at m_sizeScale 1, manualHeight 640 and a requested scale of 0.5
		// give 400 < 640. The scale becomes 640 / 800 = 0.8 and dragging locks.
		if ((bd.size.y / m_sizeScale) * off.z < root.manualHeight) {
			float cur = root.manualHeight / (bd.size.y / m_sizeScale);
			if ( newScale < cur ) {
				newScale = cur;
			}
			m_lockDrag = true;
		} 
		
		// The cap is applied after the minimum, so it wins when the two conflict.
		if ( newScale > m_f32MaxSizeScale) {
			newScale = m_f32MaxSizeScale;
		}
		pos.z = newScale;
		if ( pos.z < 1.0f)
			Debug.Log("ree");
		
		// Predicted map edges after scaling and moving by off. A gap on the left or bottom is
		// closed first; otherwise a gap on the right or top is closed.
		Vector3 probablyMin = bd.center - bd.size / m_sizeScale * pos.z * 0.5f+off;
		Vector3 probablyMax = bd.center + bd.size / m_sizeScale * pos.z * 0.5f+off;
		if (probablyMin.x > -screenWidth * 0.5f) {
			pos.x -= probablyMin.x + screenWidth * 0.5f;
		} else if (probablyMax.x < screenWidth * 0.5f) {
			pos.x += screenWidth * 0.5f - probablyMax.x;
		}

		if (probablyMin.y > - root.manualHeight * 0.5f) {
			pos.y -= probablyMin.y + root.manualHeight * 0.5f;
		} else if (probablyMax.y < root.manualHeight * 0.5f) {
			pos.y += root.manualHeight * 0.5f - probablyMax.y;
		}
		
		return pos;
	}

	private bool comparisonColor(Color c1, Color c2)
	{
		// Each channel must differ by less than 0.01 for the colours to match.
		float delta = 0.01f;
		if (Mathf.Abs(c1.r - c2.r) < delta && Mathf.Abs(c1.g - c2.g) < delta && Mathf.Abs(c1.b - c2.b) < delta)
			return true;
		return false;
	}
}
