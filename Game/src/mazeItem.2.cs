/*
 * One clickable maze item. The int Init sets a sub-maze's map ID, its open or closed look and its
 * name from map data; the bool Init sets the big item's open or closed look. Clicks branch on
 * whether m_uiSpriteopen is assigned and on the open status, either showing a notice or opening a
 * maze window.
 */
using UnityEngine;

public class mazeItem : MonoBehaviour {

	public StringIDLabel	m_strlabelName;
	public UISprite m_bk;
	//简单碰撞
	public BoxCollider m_box;

	//碰撞范围，显示状态，结合管理器的ID管理状态
	public UISprite m_uiSpriteopen;//关闭状态：1 ：打开
    	
	private int m_n32ID;
	
	//放置该挑战迷城的对象，让其打开不同的界面
	private GameObject m_parent;
    public UISprite m_boxStatus;

	//判断是否open
	private bool m_bSatus = true;
	
	public void Init(int flag, int id, GameObject obj)
	{
		//创建后初始化
		m_n32ID = id;
		m_parent = obj;
		
		// Only flags 0 and 1 change the status and sprites; other values still update the ID,
		// parent and name.
		if(flag==1)
		{
			m_bSatus = true;
            m_boxStatus.spriteName = "small_open";
            m_bk.gameObject.SetActive(false);
		}
		else if(flag==0)
		{
			m_bSatus = false;
            m_boxStatus.spriteName = "small_close";
            m_bk.gameObject.SetActive(true);
		}
		m_strlabelName.text = Singleton<MapDataBase>.Instance.GetMapData(m_n32ID.ToString()).MazeStage.Name;
	}

	public void Init(bool open, GameObject obj)
	{
		//创建后初始化
		m_parent = obj;
		
		if(open)
		{
			m_bSatus = true;
            m_boxStatus.spriteName = "big_open";
            m_uiSpriteopen.gameObject.SetActive(false);
            m_bk.gameObject.SetActive(false);
		}
		else
		{
			m_bSatus = false;
			m_boxStatus.spriteName = "big_close";
			m_uiSpriteopen.gameObject.SetActive(true);
            m_bk.gameObject.SetActive(true);
		}
        // Resizes the sprite to the pixel size of the newly assigned sprite.
        m_boxStatus.MakePixelPerfect();
	}

	/// <summary>
	/// Raises the mazes event.
	/// </summary>
	void OnClickMaze()
	{
		//检测当前状态打开或者关闭，执行不同打开界面，并传回迷城的ID值
		if(m_uiSpriteopen != null)
		{
			// Items with m_uiSpriteopen set show a notice when closed and otherwise open MazeShow
			// with the parent MysticMazeUI's layer.
			if(!m_bSatus)
			{
	            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer)
				{
                    var layerInstance = layer.GetComponent<Alpha_MsgBox>();
                    layerInstance.Init("mystic_close", "dialog_sclose");
				});
				return;
			}
			UISystem.Instance.CreateWindow("GUI/Maze/MazeShow", delegate(UILayer layer)
			{
				MazeShow show = layer.GetComponent<MazeShow>();
				//打开子迷城界面
				show.Init(null, m_parent.GetComponent<MysticMazeUI>().GetLayer());
			});
		}
		else
		{
			// Other items treat open as cleared: they show the clear notice, and only a closed one
			// opens MazeUI for the stage of its map ID.
			if (m_bSatus)
			{
	            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer)
				{
                    var layerInstance = layer.GetComponent<Alpha_MsgBox>();
                    layerInstance.Init("mystic_clear", "dialog_sclose");
				});
				return;
			}
			UISystem.Instance.CreateWindow("GUI/Maze/MazeUI", delegate(UILayer layer)
			{
				MazeUI maze = layer.GetComponent<MazeUI>();
                maze.Init(Singleton<MapDataBase>.Instance.GetMapData(m_n32ID.ToString()).MazeStage.ID);
			});
		}
	}
}
