/*
 * Drives the world-map selection screen, which is split into pages of 15 maps, each page a MapView
 * prefab. OnLoad hides the arrows, return button, capture camera and highlight, and requests the
 * user's stage data. OnStageLoaded then either backs out of the window or builds every page with
 * initMapView. The index mapViewId picks the single page kept active, and the arrows, page
 * transitions and unlock animations all change the view through it.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapSelectorUI : UILayer
{
	public UIButton leftArrow;
	public UIButton rightArrow;
	public UIButton btn_return;
	public GameObject shineAttention;
	
	public MapUI mapUI;
	public Camera rtCamera;
	public AnimationCurve rotation_curve;
	public AnimationCurve alpha_curve;
	
	/// <summary>
	/// Index into mapViews of the only page left active, from 0 to mapViews.Count - 1.
	/// </summary>
	int mapViewId = 0;
	List<MapView> mapViews = new List<MapView>();

	/// <summary>
	/// Only hides controls and starts the stage request; the pages are built later in
	/// OnStageLoaded.
	/// </summary>
	protected override void OnLoad( UISystem.Navigation op )
	{
		UserData.Instance.RequestUserStage();
		op.startLoading = true;
		
		leftArrow.gameObject.SetActive( false );
		rightArrow.gameObject.SetActive( false );
		btn_return.gameObject.SetActive( false );
		rtCamera.gameObject.SetActive( false );
		shineAttention.SetActive ( false );
	}

	public void setMapUI( MapUI mu ){ mapUI = mu; }
	
	public void showAttention( bool bl, Vector3 v )
	{ 
		shineAttention.SetActive ( bl );
		shineAttention.transform.localPosition = v;
	}

	public void openMapUI(string mapId)
	{
		UISystem.Instance.CreateWindow( "GUI/MapStage/MapUI", default(Color) );
		if( mapUI != null )
		{
			mapUI.openMapUIByMapId(mapId);
		}
	}
	
	void OnStageLoaded( bool success )
	{
		// Pages are built only when no MapUI is set; with stages missing or a failed load the
		// window backs out instead.
		if ( mapUI == null )
		{
			if ( !success || UserData.Instance.Stages == null )
			{
				UISystem.Instance.OnWindowLoadFailedAndBackward(this);
				return;
			}
		
			initMapView();
	
			UISystem.Instance.OnLoadOK(gameObject);
			
			Singleton<GuideSystem>.Instance.OnEvent( GuideEvent.EnterMapSelectorUI );
		}
	}

	void initMapView()
	{
		// Integer division plus one, so 14 maps give 1 page, 20 give 2 and 30 give 3.
		int viewCount = Singleton<MapDataBase>.Instance.MapArray.Length/15 + 1;
		
		for( int i=0; i<viewCount; i++ )
		{
			string path = string.Format ( "Imgs/WorldMaps/world_map_{0}/world_map_{0}",i+1 );
			GameObject prefab = ResourceSystem.Load<GameObject> ( path );
			GameObject go = GameObject.Instantiate ( prefab ) as GameObject;
			
			go.transform.parent = this.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;

			// The capture camera is moved over the same x offset as the new page, because
			// mapView.init renders that page through rtCamera to build its click mask.
			Vector3 rtpos = rtCamera.transform.localPosition;
			rtpos.x = i*1500;
			rtCamera.transform.localPosition = rtpos;
			Vector3 rpos1 = go.transform.localPosition;
			rpos1.x += i*1500;
			go.transform.localPosition = rpos1;
			
			MapView mapView = go.GetComponent<MapView>();
			mapView.setViewActive( false );
			mapView.init( this );

			mapViews.Add ( mapView );
		}
		
		updateCurrentMapView();
	}

	public void updateCurrentMapView()
	{
		for (int i = 0; i < mapViews.Count; ++i)
		{
			mapViews[i].setViewActive( i == mapViewId );
			mapViews[i].updateMapPoint();
		}
		
		leftArrow.gameObject.SetActive( mapViewId > 0 );
		rightArrow.gameObject.SetActive( mapViewId < mapViews.Count - 1 );
		if(!btn_return.isActiveAndEnabled)
			btn_return.gameObject.SetActive( true );
		
		// With every page built, the camera and the current page return to the origin so only the
		// active page is framed.
		rtCamera.transform.localPosition = Vector3.zero;
		mapViews[mapViewId].transform.localPosition = Vector3.zero;
	}

	void left()
	{
		if (mapViewId > 0)
		{
			--mapViewId;
			updateCurrentMapView();
		}
	}

	void right()
	{
		if (mapViewId < mapViews.Count - 1)
		{
			++mapViewId;
			updateCurrentMapView();
		}
	}

	public void pageLeft()
	{
		// The page only changes inside the left callback handed to the transition effect, and left
		// does nothing on the first page.
		Singleton<TransferViewEffect>.Instance.showBlackMovingChangeViewEffect( BlackMovingEffectDirect.RIGHT, left );
	}

	public void pageRight()
	{
		Singleton<TransferViewEffect>.Instance.showBlackMovingChangeViewEffect( BlackMovingEffectDirect.LEFT, right);
	}

	public void Backward()
	{
		// Each page's mask texture is destroyed before the window is removed.
		foreach (var mapView in mapViews) 
		{
			mapView.DestroyText2D();
		}
		
		UISystem.Instance.Backward(gameObject);
	}
	
	public void test()
	{
		playUnlockAnimationByMapId("16");
	}
	
	public void playUnlockAnimationByMapId(string mapId)
	{
		// Integer division maps ids 1 to 15 onto page 0, and "16" gives (16 - 1) / 15 = 1, the
		// second page; int.Parse throws on a non-numeric id.
		int cmapViewId = Mathf.FloorToInt((int.Parse(mapId)-1)/15);
		// Jumps straight to the target page with no transition and no updateMapPoint; if the page
		// index is past the last page, the animation plays on the current page.
		if(cmapViewId <= mapViews.Count-1 && mapViewId != cmapViewId )
		{
			mapViewId = cmapViewId;
			for (int i = 0; i < mapViews.Count; ++i)
			{
				mapViews[i].setViewActive( i == mapViewId );
			}
			leftArrow.gameObject.SetActive( mapViewId > 0 );
			rightArrow.gameObject.SetActive( mapViewId < mapViews.Count - 1 );
			if(!btn_return.isActiveAndEnabled)
				btn_return.gameObject.SetActive( true );
			
			rtCamera.transform.localPosition = Vector3.zero;
			mapViews[mapViewId].transform.localPosition = Vector3.zero;
		}

        
		mapViews[mapViewId].playUnlockAnimation(mapId);
	}
}
