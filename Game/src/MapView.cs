/*
 * Holds one page of map points and decides which point a tap hits by looking up a color mask, not
 * by using colliders. In init, the points alone are moved to the "Inverted" layer and rendered by
 * the selector's rtCamera into maskTexture. Update then samples that texture under the mouse, and
 * each MapPoint's isInArea tests the color. A mouse press selects an unlocked point, OnClick opens
 * the selected point, and a mouse release without a click clears the selection. updateMapPoint
 * refreshes each point's lock, counter, nightmare and cloud state from map and user data.
 */
using UnityEngine;

public class MapView : MonoBehaviour
{
	public UITexture background;
    public GameObject cloudGo;
	public UITexture colorTex;
	public Texture2D maskTexture;

	/// <summary>
	/// Every MapPoint under this page, including inactive ones, gathered in init.
	/// </summary>
	MapPoint[] maps;
	MapSelectorUI selector;
	MapPoint selected;
	/// <summary>
	/// Set by OnClick so that the next mouse release does not clear a selection the click already
	/// handled.
	/// </summary>
	bool isClicking = false;

	public void init(MapSelectorUI ui)
	{
		selector=ui;
		// The page is switched on for capture and switched off again when init ends.
		setViewActive( true );
		maps = GetComponentsInChildren<MapPoint> (true);
		foreach (var map in maps)
		{
			map.Init();
            map.initUnlockAnimation(selector.rotation_curve,selector.alpha_curve,selector.shineAttention);
		}

		// Keeps the page's own layer so it can be put back after the mask render.
		int layer = gameObject.layer;
		NGUITools.SetLayer(gameObject, LayerMask.NameToLayer("Inverted"));
		
		// Background and clouds are hidden so that the mask holds only the map points on a black
		// field.
		background.gameObject.SetActive( false );
        if(cloudGo != null)
            cloudGo.SetActive(false);
		// Panels are refreshed after the layer change so they have been rebuilt before the capture
		// renders.
		UIPanel[] panels=gameObject.GetComponentsInChildren<UIPanel> (true);
		foreach(var panel in panels)
			panel.Refresh();
		CaptureMaskTexture ();
		NGUITools.SetLayer(gameObject, layer);
		background.gameObject.SetActive( true );
        if(cloudGo != null)
            cloudGo.SetActive(true);
		setViewActive( false );
	}
	void Update()
	{
		// Presses are ignored while a page transition plays or while a MapUI window is open.
		if( !Singleton<TransferViewEffect>.Instance.isPlaying && Input.GetMouseButtonDown(0))
		{
			MapUI mapui = UISystem.Instance.uiCamera.cachedCamera.GetComponentInChildren<MapUI>();
			if(mapui!=null)
				return ;
			foreach (var map in maps)
			{
				// Scales screen coordinates to the mask size; the mask is captured at screen size,
				// so a pixel normally maps to itself.
				float maskX=Input.mousePosition.x/Screen.width*maskTexture.width;
				float maskY=Input.mousePosition.y/Screen.height*maskTexture.height;

				var color = maskTexture.GetPixel((int)maskX,(int)maskY);
				// The first unlocked point whose color matches and that is not already selected
				// wins.
				if (map.isInArea(color) && !map.ifLocked() && !map.isSelected(true))
				{
					selected=map;
					map.SetSelect(true);
					break;
				}
			}
		}
		else if(Input.GetMouseButtonUp(0))
		{
			if(isClicking)
			{
				isClicking = false;
				return ;
			}
			if(selected != null)
			{
				selected.SetSelect(false);
				selected = null;
			}
		}
	}
	
	/// <summary>
	/// Puts a screen-sized copy of the background showing maskTexture in front at z -20; a later
	/// call destroys that copy.
	/// </summary>
	public void showRtImage()
	{
		if (colorTex == null)
		{
			colorTex = Instantiate<UITexture>(background);
			Destroy(colorTex.GetComponent<UIStretch>());

			colorTex.mainTexture = maskTexture;
			colorTex.transform.parent = this.transform;
			colorTex.transform.localPosition = Vector3.zero;
			Vector3 pos = colorTex.transform.localPosition;
			pos.z = -20;
			colorTex.transform.localPosition = pos;
			colorTex.transform.localScale = new Vector3( Screen.width, Screen.height, 1 );
		}
		else
		{
			Destroy(colorTex);
		}
	}

	public void updateMapPoint()
	{
		foreach (var p in maps)
		{
		    p.setIcons();
			// The map id is the point's object name minus its first three characters.
			string mapId = p.name.Substring(3);
			MapDataBase.MapData mapData = Singleton<MapDataBase>.Instance.GetMapData(mapId);
			if( mapData != null )
			{
				p.setMapName( mapData.Name );
				var userMap = UserData.UserMapStageManager.GetMap(mapData.ID);
                p.setCounterStatus( userMap.hasCounter && userMap.isActive );
				p.setNightMareStatus( UserData.UserMapStageManager.IsMapNightmare(mapData.ID) && userMap.isActive );
				p.setLockStatus( !userMap.isActive );
				p.setCloudVisible( false );
			}
			else
			{
				p.setCounterStatus(false);
				p.setNightMareStatus(false);
				p.setLockStatus(true);
				p.setCloudVisible( true );
			}
		}
	}
	
	public void setViewActive( bool ifActive )
	{
		gameObject.SetActive(ifActive);
	}


	void OnClick()
	{
		isClicking = true;
		MapUI mapui = UISystem.Instance.uiCamera.cachedCamera.GetComponentInChildren<MapUI>();
		if(mapui!=null)
			return ;
		if(selected!=null)
		{
			selected.SetSelect(false);
			selected.openMap();
			selected = null;
		}
	}

	public void playUnlockAnimation(string mapId)
	{
        foreach(var map in maps)
		{
		    if(map.getMapId() == mapId)
			{
				map.playUnlockAnimation();
                return ;
			}	
		}
	}
	
	/// <summary>
	/// Renders only the "Inverted" layer into a temporary screen-sized target cleared to black,
	/// then reads it into a CPU-readable RGB24 texture for GetPixel lookups.
	/// </summary>
	void CaptureMaskTexture()
	{
		RenderTexture rt = RenderTexture.GetTemporary(Screen.width,Screen.height);
		selector.rtCamera.targetTexture = rt;
		selector.rtCamera.clearFlags = CameraClearFlags.SolidColor;
		selector.rtCamera.backgroundColor = Color.black;
		selector.rtCamera.nearClipPlane = -5.0f;
		selector.rtCamera.farClipPlane = 5;
		selector.rtCamera.cullingMask = LayerMask.GetMask(new string[] { "Inverted" });
		selector.rtCamera.Render();
		selector.rtCamera.targetTexture = null;
		// ReadPixels reads from the active render texture, so rt must be active before the copy
		// and cleared afterwards.
		RenderTexture.active = rt;
		
		maskTexture = new Texture2D(rt.width, rt.height, TextureFormat.RGB24, false);
		Rect rect = new Rect(0, 0, rt.width, rt.height);
		maskTexture.ReadPixels(rect, 0, 0);
		maskTexture.Compress (false);
		// Clamp mode keeps lookups at the screen edges from wrapping to the opposite side.
		maskTexture.wrapMode = TextureWrapMode.Clamp;
		maskTexture.Apply();
		RenderTexture.active = null;
		RenderTexture.ReleaseTemporary(rt);
	}
	
	public void DestroyText2D()
	{
		Destroy (maskTexture);
	}
}
