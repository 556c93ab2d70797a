/*
 * Builds and runs a 10 by 5 cooperative maze board from server JSON. Create must run before Init:
 * it attaches components to the prefab's grid, wall, indicator and toast children, and Init then
 * lays out walls, grid contents and player pieces from a full snapshot. The OnUser handlers apply
 * later server results (moves, battles, revives, departures, chat) to the same grids and to
 * heroList, which is keyed by player uid. Grids and walls are addressed either by (x, y) or by a
 * flat site index y * 10 + x. Hero pieces animate their own moves and battles and report back
 * through this map, its move indicator and a static queue that shows toasts one at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CoopMazeMap : MonoBehaviour {
	
	public CoopMazeMain parent { get; protected set; }
	public GameObject itemPrefab { get; protected set; }
	public GameObject toastPrefab { get; protected set; }
	public Transform mapRoot { get; protected set; }
	public MoveIndicator indicator { get; protected set; }
	/// <summary>
	/// Looks up the local player's piece by uid; the dictionary indexer throws if Init has not
	/// added that uid.
	/// </summary>
	public Hero me { get { return heroList[UserData.Instance.Info.UID]; } }
	
	/// <summary>
	/// Counts Boss grids that still hold an item, so a grid whose item was removed by Clear no
	/// longer counts.
	/// </summary>
	public int nBossCount { get {
			int c = 0;
			foreach(Grid grid in grids) {
				if(grid.type == Grid.Type.Boss && grid.item != null) {
					c++;
				}
			}
			return c;
	}}
	/// <summary>
	/// Counts both elite variants, ATK and HP, that still carry an item.
	/// </summary>
	public int nEliteCount { get {
			int c = 0;
			foreach(Grid grid in grids) {
				if(grid.type == Grid.Type.EliteATK || grid.type == Grid.Type.EliteHP) {
					if(grid.item != null) {
						c++;	
					}					
				}				
			}
			return c;
	}}
	public int nMobCount { get {
			int c = 0;
			foreach(Grid grid in grids) {
				if(grid.type == Grid.Type.Mob && grid.item != null) {
					c++;
				}
			}
			return c;
	}}
	public int nMemberCount { get { return heroList.Count; } }
	
	/// <summary>
	/// EntranceIndex is a flat site index, so it names grid (9, 0), the right end of the top row.
	/// </summary>
	private const int WIDTH = 10, HEIGHT = 5, EntranceIndex = 9;
	
	private Grid[,] grids = new Grid[WIDTH, HEIGHT];
	/// <summary>
	/// wallHors[x, y] is the wall between columns x and x + 1 on row y, so each row has WIDTH - 1
	/// of them; CanMove uses it for Left and Right.
	/// </summary>
	private Wall[,] wallHors = new Wall[WIDTH - 1, HEIGHT];
	/// <summary>
	/// wallVerts[x, y] separates rows y and y + 1 in column x and gates Up and Down moves.
	/// </summary>
	private Wall[,] wallVerts = new Wall[WIDTH, HEIGHT - 1];
	private Dictionary<string, Hero> heroList = new Dictionary<string, Hero>();
	
	/// <summary>
	/// Reads the number between the last '(' and the final character of an object name, e.g. "Grid
	/// (12)" gives 12. A name without '(' maps to 0, and a non-numeric tail makes int.Parse throw.
	/// </summary>
	private int ParseIndex(string s) {
		int index = s.LastIndexOf('(');
		if(index == -1) {
			return 0;
		}
		return int.Parse(s.Substring(index + 1,s.Length - index -2));
	}

	/// <summary>
	/// Clones the hidden toast prefab under the same parent; the Toast component then decides
	/// whether the message appears now or waits in the shared queue.
	/// </summary>
	private void _T(string txt) {
		Toast toast = Instantiate(toastPrefab).AddComponent<Toast>();
		toast.transform.parent = toastPrefab.transform.parent;
		toast.transform.localPosition = Vector3.zero;
		toast.transform.localScale = Vector3.one;
		toast.Init(txt);
	}
	
	public void Create() {
		
		parent = GetComponentInParent<CoopMazeMain>();
		
		// The Item child is a template for monster and treasure items and for hero pieces, so it
		// is hidden and only ever cloned.
		itemPrefab = transform.Find("Item").gameObject;
		itemPrefab.SetActive(false);
		
		toastPrefab = transform.Find("ToastPanel/Toast").gameObject;
		toastPrefab.SetActive(false);
		
		indicator = transform.Find("MoveIndicator").gameObject.AddComponent<MoveIndicator>();
		indicator.Init();
		indicator.gameObject.SetActive(false);
		
		//Map
		mapRoot = transform.Find("MapRoot");
		for(int i = 0; i < mapRoot.childCount; i++) {
			// Each child's name carries its flat index, e.g. index 23 becomes x = 3, y = 2.
			int index = ParseIndex(mapRoot.GetChild(i).name);
			int x = index % grids.GetLength(0);
			int y = index / grids.GetLength(0);
			grids[x, y] = mapRoot.GetChild(i).gameObject.AddComponent<Grid>();
			grids[x, y].Init(x, y);
		}
		
		Transform walls = transform.Find("Walls/Wall_horzs");
		for(int i = 0; i < walls.childCount; i++) {
			// Horizontal wall names use a row width of 9 (WIDTH - 1), so index 12 becomes x = 3, y
			// = 1.
			int index = ParseIndex(walls.GetChild(i).name);
			int x = index % wallHors.GetLength(0);
			int y = index / wallHors.GetLength(0);
			wallHors[x, y] = walls.GetChild(i).gameObject.AddComponent<Wall>();
			wallHors[x, y].Init(x, y, false);
		}
				
		Transform walls2 = transform.Find("Walls/Wall_verts");
		for(int i = 0; i < walls2.childCount; i++) {
			// Vertical wall names use a row width of 10, so index 12 becomes x = 2, y = 1.
			int index = ParseIndex(walls2.GetChild(i).name);
			int x = index % wallVerts.GetLength(0);
			int y = index / wallVerts.GetLength(0);
			wallVerts[x, y] = walls2.GetChild(i).gameObject.AddComponent<Wall>();
			wallVerts[x, y].Init(x, y, true);
		}
		
		// Drops toasts queued by an earlier board, since the queue is static and shared.
		Toast.Clear();
	}
	/// <summary>
	/// Rebuilds the whole board from a snapshot and can be called again, because existing items and
	/// heroes are removed first.
	/// </summary>
	public void Init(LitJson.JsonData data) {
		
		//Map init
		for(int i = 0; i < data["WallRows"].Count; i++) {
			// WallRows lists horizontal walls row by row, nine per row; a value of 1 activates the
			// wall, which is what makes it block.
			int x = i % wallHors.GetLength(0);
			int y = i / wallHors.GetLength(0);
			wallHors[x, y].gameObject.SetActive(data["WallRows"][i].Equals(1));
		}
		for(int i = 0; i < data["WallCols"].Count; i++) {
			// WallCols is ordered column by column, four per column, e.g. i = 5 gives x = 1, y =
			// 1.
			int x = i / wallVerts.GetLength(1);
			int y = i % wallVerts.GetLength(1);
			wallVerts[x, y].gameObject.SetActive(data["WallCols"][i].Equals(1));
		}
		
		// Monster is an object keyed by flat site index. Its data must be stored before the grids
		// are created below, because Create hands mosterData to the new Item.
		foreach(DictionaryEntry house in (IDictionary)data["Monster"]) {
			int index = int.Parse((string)house.Key);
			int x = index % grids.GetLength(0);
			int y = index / grids.GetLength(0);
			grids[x, y].mosterData = (LitJson.JsonData) house.Value;
		}
		for(int i = 0; i < data["Grids"].Count; i++) {
			int x = i % grids.GetLength(0);
			int y = i / grids.GetLength(0);
			// Clear resets the type to Blank first, since Create ignores grids already at Slain or
			// above.
			grids[x, y].Clear();
			grids[x, y].Create((Grid.Type)(int)data["Grids"][i]);
		}
		
		// Old heroes are destroyed first, so reinitialising does not repeat uids, which Add would
		// reject with an exception.
		if(heroList.Count > 0) {
			foreach(KeyValuePair<string, Hero> kvp in heroList) {
				GameObject.Destroy(kvp.Value.gameObject);
			}
			heroList.Clear();
		}
		for(int i = 0; i < data["UserData"].Count; i++) {
			GameObject obj = GameObject.Instantiate(itemPrefab);
			// Heroes share mapRoot as parent with the grids, so Enter can copy a grid's
			// localPosition directly.
			obj.transform.parent = mapRoot;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;
			obj.SetActive(true);
			Hero hero = obj.AddComponent<Hero>();
			hero.Init(data["UserData"][i]);
			heroList.Add(hero.uid, hero);
		}
		for(int i = 0; i < data["Stance"].Count; i++) {
			// Stance has one entry per site: 0 for empty, otherwise the uids standing there joined
			// by underscores, e.g. "a_b".
			if(data["Stance"][i].Equals(0)) {
				continue;
			}
			int x = i % grids.GetLength(0);
			int y = i / grids.GetLength(0);
			string[] uids = data["Stance"][i].ToString().Split('_');
			foreach(string uid in uids) {
				// Every uid in Stance must come from UserData, since the indexer throws otherwise.
				heroList[uid].Enter(grids[x, y]);
			}
		}
	}
	/// <summary>
	/// Tests only whether a wall blocks the given side, not what the neighbouring grid holds. Left
	/// and Up step the coordinate back first, so the wall index always refers to the lower-numbered
	/// side; e.g. from (3, 2), Left checks wallHors[2, 2] and Right checks wallHors[3, 2].
	/// </summary>
	public bool CanMove(Hero hero, Direction direct) {
		
		int x = hero.grid.x;
		int y = hero.grid.y;
		// Bounds check
		if (x < 0 || x >= WIDTH || y < 0 || y >= HEIGHT) {
			return false;
		}
		
		switch(direct) {
		case Direction.Left:	x--;	break;
		case Direction.Right:			break;
		case Direction.Up:		y--;	break;
		case Direction.Down:			break;
		}
	
		// Relies on Left and Right being 0 and 1. An out-of-range wall index means the board edge:
		// e.g. Right from x = 9 keeps 9, past wallHors' last column 8.
		if ((int)direct < 2) {
			if (x < 0 || x >= wallHors.GetLength (0)) {
				return false;
			}
			return !wallHors[x, y].block;
		}
		if (y < 0 || y >= wallVerts.GetLength (1)) {
			return false;
		}
		return !wallVerts[x, y].block;
	}
	
	/// <summary>
	/// An unknown uid is ignored, so removing the same uid twice does nothing the second time.
	/// </summary>
	public void OnUserRemove(string uid) {
		Hero hero;
		if(!heroList.TryGetValue(uid, out hero)) {
			return;
		}
		heroList.Remove(hero.uid);
		GameObject.Destroy(hero.gameObject);		
		_T(hero.nick + LanguageSystem.Instance.IDTable.GetUIString("ui_coopmaze_quitMaze"));		
	}
	public void OnUserMove(LitJson.JsonData result) {
		for(int i = 0; i < result["Stance"].Count; i++) {
			// Empty strings and 0 both mean that no one stands on that site.
			if(string.IsNullOrEmpty(result["Stance"][i].ToString())) {
				continue;	
			}
			if(result["Stance"][i].Equals(0)) {
				continue;
			}
			int x = i % grids.GetLength(0);
			int y = i / grids.GetLength(0);
			string[] uids = result["Stance"][i].ToString().Split('_');
			foreach(string uid in uids) {
				// StepTo queues the move while the hero is still animating and ignores it while
				// the hero is dead or fighting.
				heroList[uid].StepTo(grids[x, y]);
			}
		}
		
		if(result["IsEvent"].Equals(true)) {
			string uid = result["Events"]["uid"].ToString();
			Hero hero = heroList[uid];
			Grid.Type eventType = (Grid.Type) (int)result["Events"]["type"];
			
			int num = 0;
			// num is either one integer or an array of {uid, num} pairs; the array case uses only
			// the entry for the event's uid, and num stays 0 if none matches.
			if(result["Events"]["num"].IsInt) {
				num = (int) result["Events"]["num"];
			} else if(result["Events"]["num"].IsArray) {
				for(int i = 0; i < result["Events"]["num"].Count; i++) {
					if(uid == result["Events"]["num"][i]["uid"].ToString()) {
						num = (int) result["Events"]["num"][i]["num"];
					}
				}
			}
			int boxtype = (int)result["Events"]["boxType"];
			
			int site = (int) result["Events"]["site"];
			int x = site % grids.GetLength(0);
			int y = site / grids.GetLength(0);
			// The triggered site is emptied before any message, whatever the event type.
			grids[x, y].Clear();
			
			// Treasure text differs by box type (1 versus any other value) and by whether the
			// local player or someone else took it; only the local player gets the congratulation.
			if(eventType == Grid.Type.Treasure) {
				if(uid == me.uid) {
					if(boxtype == 1) {
						//获得晶钻
						_T(LanguageSystem.Instance.IDTable.GetUIString("恭喜你获得了晶钻") + " [eeeeee]x" + num + "[-]");	
					}
					else {
						//获得金币
						_T(LanguageSystem.Instance.IDTable.GetUIString("恭喜你获得了金币") + " [ffff00]x" + num + "[-]");	
					}
				}
				else {
					if(boxtype == 1) {
						//无恭喜
						_T(hero.labelName.text + LanguageSystem.Instance.IDTable.GetUIString("gain") + LanguageSystem.Instance.IDTable.GetUIString("晶钻") + " [eeeeee]x" + num + "[-]");	
					}
					else {
						//无恭喜
						_T(hero.labelName.text + LanguageSystem.Instance.IDTable.GetUIString("gain") + LanguageSystem.Instance.IDTable.GetUIString("dungeonAward1") + " [ffff00]x" + num + "[-]");	
					}
				}
			} else if(eventType == Grid.Type.Gamble) {
				// Only the local player's own Gamble pickup is credited through OnGainStanima;
				// others just produce a notice.
				if(uid == me.uid) {
					parent.OnGainStanima(num);
					//您获得了骰子
					_T(LanguageSystem.Instance.IDTable.GetUIString("恭喜你,获得:") + LanguageSystem.Instance.IDTable.GetUIString("Award_6") + " x" + num);
				}
				else {
					_T(hero.labelName.text + LanguageSystem.Instance.IDTable.GetUIString("gain") + LanguageSystem.Instance.IDTable.GetUIString("Award_6") + " x" + num);	
				}				
			} else {
				// Any other event type is credited through OnGainStanima whoever triggered it.
				parent.OnGainStanima(num);		
				//您获得了骰子
				_T(LanguageSystem.Instance.IDTable.GetUIString("gain") + LanguageSystem.Instance.IDTable.GetUIString("Award_6") + " x" + num);	
			}
		}
	}
	/// <summary>
	/// Starts the reporting hero's battle animation and defers board updates and notices to a
	/// callback that runs when the battle ends, cd seconds later.
	/// </summary>
	public void OnUserBattle(LitJson.JsonData result) {
		string uid = result["ExtData"]["Uid"].ToString();
		Hero hero = heroList[uid];
		bool isDie = (bool) result["ExtData"]["IsDie"];
		int site = (int) result["ExtData"]["NpcSite"];
		Grid battleGrid = grids[site % grids.GetLength(0), site / grids.GetLength(0)];
		int cd = (int) result["ExtData"]["NpcCd"];
		// Read now because the callback may replace or destroy this grid's item before its notices
		// are built.
		string monsterName = battleGrid.item.labelName.text;
		
		hero.BattleWith(
			battleGrid, 
			result["Win"].Equals(1), 
			isDie, cd, 
			()=>{
				hero.ClearBuff();
				
				// ExtData's Grids maps site index to new type; unchanged types are skipped so
				// existing items are not rebuilt.
				if(result["ExtData"].Contains("Grids") && result["ExtData"]["Grids"].IsObject) {
					foreach(DictionaryEntry data in (IDictionary)result["ExtData"]["Grids"]) {
						int index = int.Parse((string)data.Key);
						int x = index % grids.GetLength(0);
						int y = index / grids.GetLength(0);
						Grid.Type gType = (Grid.Type) (int)(LitJson.JsonData)data.Value;
						if(grids[x, y].type == gType) {
							continue;
						}
						grids[x, y].Create(gType);	
					}
				}
				
				// A nonzero IsFinish is passed on as the new maze status.
				if(!result["ExtData"]["IsFinish"].Equals(0)) {
					parent.OnMazeStatusChanged((int)result["ExtData"]["IsFinish"]);
				}
				
				if(result["Win"].Equals(1)) {
					parent.OnBattleWin();
					_T(Common.FillString(LanguageSystem.Instance.IDTable.GetUIString("corpsFightInfo1"), new string[]{hero.nick, monsterName}));
					// A win can carry an elite buff Event with a Type and an Up fraction, shown on
					// the hero through SetBuff.
					if(result["ExtData"]["Event"].IsObject && result["ExtData"]["Event"].Count > 0) {
						Grid.Type gType = (Grid.Type) (int) result["ExtData"]["Event"]["Type"];
						double value = (double) result["ExtData"]["Event"]["Up"];
						hero.SetBuff(gType, value);
						string buffType = gType == Grid.Type.EliteATK ? LanguageSystem.Instance.IDTable.GetUIString("ui_coopmaze_buffATK") : LanguageSystem.Instance.IDTable.GetUIString("ui_coopmaze_buffHP");
						//                        hero.nick + (获得) + (类型)
						_T(hero.nick + " " + LanguageSystem.Instance.IDTable.GetUIString("gain") + " " + buffType);
					}
				} else {
					if(isDie) {
						_T(Common.FillString(LanguageSystem.Instance.IDTable.GetUIString("corpsFightInfo2"), new string[]{hero.nick, monsterName}));
					}					
				}
			}
		);
		// Runs at once, not in the callback, so the refresh button is disabled for the same cd the
		// battle lasts.
		if(hero.isMyself) {
			parent.DisableRefreshButton(cd);
		}
	}
	/// <summary>
	/// Applies the Stance positions first, then revives one hero and moves it to NewSite.
	/// </summary>
	public void OnUserRevive(LitJson.JsonData result) {
		for(int i = 0; i < result["Stance"].Count; i++) {
			if(result["Stance"][i].Equals(0)) {
				continue;
			}
			int x = i % grids.GetLength(0);
			int y = i / grids.GetLength(0);
			string[] uids = result["Stance"][i].ToString().Split('_');
			foreach(string uid in uids) {
				heroList[uid].StepTo(grids[x, y]);
			}
		}
		
		string wuid = result["Uid"].ToString();
		Hero hero;
		if(!heroList.TryGetValue(wuid, out hero)) {
			return;
		}
		// Revive comes before StepTo because StepTo does nothing for a dead hero.
		hero.Revive();
		int newSite = (int)result["NewSite"];
		Grid newGrid = grids[newSite % grids.GetLength(0), newSite / grids.GetLength(0)];
		hero.StepTo(newGrid);
		
		// A revive at EntranceIndex uses the reviveBack text key, any other site reviveNow.
		string posKey = LanguageSystem.Instance.IDTable.GetUIString(newSite == EntranceIndex ? "ui_coopmaze_reviveBack" : "ui_coopmaze_reviveNow");
		_T(Common.FillString(LanguageSystem.Instance.IDTable.GetUIString("ui_coopmaze_reviveNotice"), new string[]{hero.nick, posKey}));
	}
	public void OnUserSpeak(string uid, string text) {
		heroList[uid].Speak(text);
	}
	
	/// <summary>
	/// One board square; it owns at most one Item, and its type decides which icon that item shows.
	/// </summary>
	public class Grid : MonoBehaviour {
		
		public int x { get; protected set; }
		public int y { get; protected set; }
		/// <summary>
		/// Flat site index in the same numbering the server data uses, e.g. (3, 2) gives 23.
		/// </summary>
		public int index { get { return y * WIDTH + x; } }
		public Type type { get; protected set; }
		public UISprite ground { get; protected set; }
		public LitJson.JsonData mosterData { get; set; }
		public Item item { get; protected set; }
		
		/// <summary>
		/// Looked up on every access rather than cached.
		/// </summary>
		private CoopMazeMap parent { get { return GetComponentInParent<CoopMazeMap>(); } }
		
		/// <summary>
		/// Blank starts at 1, and Create gives an Item only to values strictly between Blank and
		/// Slain.
		/// </summary>
		public enum Type {
			Blank = 1,
			Treasure,
			Elixir,
			Gamble,
			Mob,
			EliteATK,
			EliteHP,
			Boss,
			Slain
		}
		
		public void Init(int x, int y) {
			this.x = x;
			this.y = y;
			ground = GetComponentInChildren<UISprite>();
			ground.depth = 0;
			// Integer Random.Range excludes its upper bound, so this picks floor_1 to floor_7.
			ground.spriteName = "floor_" + Random.Range(1, 8);
		}
		/// <summary>
		/// Once a grid reaches Slain, further Create calls are ignored until Clear resets its type.
		/// </summary>
		public void Create(Type type) {
			if((int)this.type >= (int) Type.Slain) {
				return;
			}
			Clear();
			this.type = type;
			if((int) type > (int) Type.Blank && (int) type < (int) Type.Slain) {
				GameObject obj = Instantiate(parent.itemPrefab);
				obj.transform.parent = transform;
				obj.transform.localPosition = Vector3.zero;
				obj.transform.localScale = Vector3.one;
				obj.SetActive(true);
				item = obj.AddComponent<Item>();
				item.Init(type, mosterData);
				// Items sit at z = -index; heroes use -(index + 1), which keeps them one unit
				// lower in z than the item on their own square.
				item.transform.localPosition = new Vector3(0f, 0f, -(y * WIDTH + x));
			}
		}
		public void Clear() {
			type = Type.Blank;
			if(item != null) {
				Destroy(item.gameObject);
			}
			item = null;
		}
		/// <summary>
		/// Returns the neighbouring grid, or null at the board edge; unlike CanMove, it ignores
		/// walls.
		/// </summary>
		public Grid Next(Direction direct) {
			int _x = this.x, _y = this.y;
			switch(direct) {
			case Direction.Left:	_x--;	break;
			case Direction.Right:	_x++;	break;
			case Direction.Up:		_y--;	break;
			case Direction.Down:	_y++;	break;
			}
			if(_x < 0 || _x >= WIDTH || _y < 0 || _y >= HEIGHT) {
				return null;
			}
			return parent.grids[_x, _y];
		}
	}
	public class Wall : MonoBehaviour {
		
		public UISprite sprite { get; protected set; }
		/// <summary>
		/// Blocking is just whether the wall's GameObject is active, so showing a wall and blocking
		/// movement are the same thing.
		/// </summary>
		public bool block { get { return gameObject.activeSelf; } }
		
		public void Init(int x, int y, bool vert) {
			sprite = GetComponentInChildren<UISprite>();
			// Vertical walls share depth 1, while horizontal walls get a depth that grows with
			// their index; all walls start hidden until Init activates them.
			sprite.depth = vert ? 1 : (y * WIDTH + x + 2);
			gameObject.SetActive(false);
		}
	}
	public class Item : MonoBehaviour {
		
		protected GameObject objBuff;
		protected UISprite sprBuffATK, sprBuffHP;
		protected UILabel labelBuffValue;
		protected TweenColor tweenColor;
		
		public CoopMazeMap.Grid.Type type { get; protected set; }
		public bool isMonster { get { return type >= CoopMazeMap.Grid.Type.Mob && type <= CoopMazeMap.Grid.Type.Boss; } }
		public LitJson.JsonData data { get; protected set; }
		
		public GameObject title { get; protected set; }
		public UISprite spriteIcon { get; protected set; }
		public UILabel labelName { get; protected set; }
		public UILabel labelLevel { get; protected set; }
		public GameObject battleEffect { get; protected set; }
		public TweenColor nameTweener { get; protected set; }
		public ChatBox objChat { get; protected set; }
		
		/// <summary>
		/// A fighting item is marked by its name colour tween running; stopping the tween restores
		/// its starting colour.
		/// </summary>
		public virtual bool fighting {
			get {
				return nameTweener.enabled;
			}
			set {
				nameTweener.enabled = value;
				if(!value) {
					labelName.color = nameTweener.from;
				}
			}
		}
		
		/// <summary>
		/// Must run before any other member, since every child reference is looked up here.
		/// </summary>
		public void Init(CoopMazeMap.Grid.Type type, LitJson.JsonData data) {
			
			title = transform.Find("Title").gameObject;
			spriteIcon = transform.Find("Icon").GetComponentInChildren<UISprite>();
			labelName = transform.Find("Title/Name").GetComponentInChildren<UILabel>();
			labelLevel = transform.Find("Title/Level").GetComponentInChildren<UILabel>();
			battleEffect = transform.Find("Effect").gameObject;
			battleEffect.SetActive(false);
			objBuff = transform.Find("Buff").gameObject;
			sprBuffATK = objBuff.transform.Find("ATK").GetComponent<UISprite>();
			sprBuffHP = objBuff.transform.Find("HP").GetComponent<UISprite>();
			labelBuffValue = objBuff.transform.Find("Label").GetComponent<UILabel>();
			tweenColor = spriteIcon.GetComponent<TweenColor>();
			objBuff.SetActive(false);
			tweenColor.enabled = false;
			nameTweener = labelName.GetComponent<TweenColor>();
			nameTweener.enabled = false;
			objChat = transform.Find("ChatBox").GetComponent<ChatBox>();
			objChat.gameObject.SetActive(false);
			
			this.type = type;
			this.data = data;
			
			// Items without data, such as treasures and heroes at first, hide their name and level
			// title.
			if(data == null) {
				title.SetActive(false);
			} else {
				labelName.text = data["NpcName"].ToString();
				labelLevel.text = "Lv." + data["HeroLevel"].ToString();
			}
			
			switch(type) {
			case CoopMazeMap.Grid.Type.Treasure:	spriteIcon.spriteName = "treasure_new";	break;
			case CoopMazeMap.Grid.Type.Elixir:		spriteIcon.spriteName = "icon_elixir";	break;
			case CoopMazeMap.Grid.Type.Gamble:		spriteIcon.spriteName = "icon_ice";		break;
			case CoopMazeMap.Grid.Type.Mob:			spriteIcon.spriteName = "chess_piece_4";	break;
			case CoopMazeMap.Grid.Type.EliteATK:	spriteIcon.spriteName = "chess_piece_elite";		break;
			case CoopMazeMap.Grid.Type.EliteHP:		spriteIcon.spriteName = "chess_piece_elite";		break;
			case CoopMazeMap.Grid.Type.Boss:		spriteIcon.spriteName = "chess_piece_boss";		break;
			}
			// Every type except Mob and Blank shrinks the icon's parent to 80 percent.
			if(type != CoopMazeMap.Grid.Type.Mob && type != CoopMazeMap.Grid.Type.Blank) {
				spriteIcon.transform.parent.localScale = new Vector3(0.8f, 0.8f, 1f);
			}
			spriteIcon.MakePixelPerfect();
		}
	}
	public class Hero : Item {
		
		/// <summary>
		/// Displayed fields are read from the server data on each access.
		/// </summary>
		public string uid { get { return data["Uid"].ToString(); } }
		public string nick { get { return data["NickName"].ToString(); } }
		public string level { get { return data["Level"].ToString(); } }
		public bool isMyself { get; protected set; }
		public CoopMazeMap.Grid grid { get; protected set; }
		
		private CoopMazeMap parent { get { return GetComponentInParent<CoopMazeMap>(); } }
		
		/// <summary>
		/// Targets that arrive during a move animation wait here and are played in order.
		/// </summary>
		private Queue<CoopMazeMap.Grid> pendingMoves = new Queue<Grid>();
		private CoopMazeMap.Grid battleTarget { get; set; }
		private System.Action onFinished { get; set; }
		
		/// <summary>
		/// Hides the base property so every change of fighting state also refreshes the local
		/// player's move indicator.
		/// </summary>
		private new bool fighting {
			get {
				return base.fighting;
			}
			set {
				base.fighting = value;
				if(isMyself) {
					parent.indicator.gameObject.SetActive(canMove);
				}
			}
		}
		private bool moving { get; set; }
		private bool die { get; set; }
		private bool winLastFighting { get; set; }
		
		public bool canMove { get { return !moving && !die && !fighting; } }
		
		public void Init(LitJson.JsonData data) {
			// Runs the base setup with no data, which hides the title, and the next lines show it
			// again for the player.
			Init(CoopMazeMap.Grid.Type.Blank, null);
			this.data = data;
			isMyself = this.uid == UserData.Instance.Info.UID;
			
			title.SetActive(true);
			// Two avatar levels share each icon, e.g. AvatarLv 5 gives 2 and chess_piece_2; values
			// of 10 or more fall back to chess_piece_1.
			switch((int)data["AvatarLv"] / 2 /*Parse the Avatar level*/) {
			case 0:	spriteIcon.spriteName = "chess_piece_1";	break;
			case 1:	spriteIcon.spriteName = "chess_piece_5";	break;
			case 2:	spriteIcon.spriteName = "chess_piece_2";	break;
			case 3:	spriteIcon.spriteName = "chess_piece_3";	break;
			case 4:	
				spriteIcon.spriteName = "chess_piece_6";
				spriteIcon.transform.parent.localScale = Vector3.one;
				break;
			default:
				spriteIcon.spriteName = "chess_piece_1";
				break;
			}
			spriteIcon.MakePixelPerfect();	
			labelLevel.text = "Lv." + level;
			labelName.text = nick;
			
			if(data["IsDie"].Equals(true)) {
				Die();
			}
		}
		/// <summary>
		/// Places the hero on the grid without animation. For the local player it also moves the
		/// indicator and shows only the directions CanMove allows.
		/// </summary>
		public void Enter(CoopMazeMap.Grid grid) {
			this.grid = grid;
			Vector3 position = grid.transform.localPosition;
			position.z = -(grid.y * WIDTH + grid.x + 1);
			transform.localPosition = position;
			if(isMyself) {
				parent.indicator.gameObject.SetActive(canMove);
				parent.indicator.transform.position = new Vector3(transform.position.x, transform.position.y, parent.indicator.transform.position.z);
				for(int i = 0; i < 4; i++) {
					parent.indicator.Show((CoopMazeMap.Direction)i, parent.CanMove(this, (CoopMazeMap.Direction)i));
				}
			}
		}
		/// <summary>
		/// Ignores the current grid and any move while dead or fighting; a move during an animation
		/// is queued instead.
		/// </summary>
		public void StepTo(CoopMazeMap.Grid grid) {
			if(grid == this.grid) {
				return;
			}
			if(die || fighting) {
				return;
			}
			if(moving) {
				pendingMoves.Enqueue(grid);
				return;
			}
			moving = true;
			if(isMyself) {
				parent.indicator.gameObject.SetActive(canMove);
			}
			Moving(grid);
		}
		/// <summary>
		/// Each spring's finish starts the next queued target, so moving is reset and Enter runs
		/// only after the last one; e.g. targets A then B spring to A, then to B, then call
		/// Enter(B).
		/// </summary>
		private void Moving(CoopMazeMap.Grid grid) {
			SpringPosition.Begin(gameObject, grid.transform.localPosition, 25f).onFinished = delegate(SpringPosition spring) {
				if(pendingMoves.Count > 0) {
					Moving(pendingMoves.Dequeue());
				} else {
					moving = false;
					Enter(grid);
				}				
			};
		}
		/// <summary>
		/// Records the outcome and schedules EndBattle after cd seconds. The die flag is set now,
		/// but its visual effect waits for EndBattle.
		/// </summary>
		public void BattleWith(CoopMazeMap.Grid targetGrid, bool win, bool die, int cd, System.Action onFinished) {
			battleTarget = targetGrid;
			winLastFighting = win;
			this.die = die;
			this.onFinished = onFinished;
			fighting = true;			
			Vector3 offset = Vector3.zero;
			// Offsets the effect 40 units per square toward the target; y is flipped because grid
			// y grows downward, e.g. a target one square up gives offset.y = 40.
			offset.x = (targetGrid.x - grid.x) * 40;
			offset.y = (grid.y - targetGrid.y) * 40;
			battleEffect.transform.localPosition = offset;
			battleEffect.SetActive(true);
			targetGrid.item.fighting = true;
			Invoke("EndBattle", cd);			
		}
		private void EndBattle() {
			// fighting is cleared before StepTo below, since StepTo ignores a hero that is
			// fighting.
			fighting = false;
			battleTarget.item.fighting = false;
			battleEffect.SetActive(false);
			
			if(winLastFighting) {
				StepTo(battleTarget);
			} else if(die) {
				Die();
			}
			if(onFinished != null) {
				onFinished();
			}
		}
		private void Die() {
			die = true;
			spriteIcon.gameObject.GetComponent<TweenAlpha>().enabled = true;
			labelName.color = nameTweener.to;
			if(isMyself) {
				parent.indicator.gameObject.SetActive(canMove);
				parent.parent.OnHeroDie();
			}
		}
		/// <summary>
		/// A hero still in battle has its pending EndBattle cancelled and run at once, so the
		/// battle's callback still runs before the dead flag is cleared.
		/// </summary>
		public void Revive() {
			if(!die) {
				return;
			}
			if(fighting) {
				CancelInvoke("EndBattle");
				EndBattle();
			}
			die = false;
			if(isMyself) {
				parent.indicator.gameObject.SetActive(canMove);
			}
			spriteIcon.gameObject.GetComponent<TweenAlpha>().enabled = false;
			spriteIcon.alpha = 1f;
			labelName.color = nameTweener.from;
		}
		public void Speak(string text) {
			objChat.Add(text);
		}
		
		/// <summary>
		/// Only the two elite types carry a buff. value is a fraction, e.g. 0.25 shows "25%" and
		/// 0.159 shows "15%", since the cast truncates.
		/// </summary>
		public void SetBuff(Grid.Type buffType, double value) {
			if(buffType != Grid.Type.EliteATK && buffType != Grid.Type.EliteHP) {
				return;
			}
			
			objBuff.SetActive(true);
			if(buffType == Grid.Type.EliteATK) {
				sprBuffATK.gameObject.SetActive(true);
				sprBuffHP.gameObject.SetActive(false);
				tweenColor.to = Color.red;
			} else {
				sprBuffATK.gameObject.SetActive(false);
				sprBuffHP.gameObject.SetActive(true);
				tweenColor.to = new Color(0f, 0.5f, 1f);
			}
			tweenColor.enabled = true;
			labelBuffValue.text = ((int)(value * 100d)) + "%";
		}
		public void ClearBuff() {
			objBuff.SetActive(false);
			tweenColor.enabled = false;
			spriteIcon.color = Color.white;
		}
	}
	/// <summary>
	/// Four direction buttons around the local player's piece, stored in the same order as
	/// Direction's values.
	/// </summary>
	public class MoveIndicator : MonoBehaviour {
		
		private UIButtonMessage[] vecDirects = new UIButtonMessage[4];
		
		public void Init() {
			
			vecDirects[0] = transform.Find("Left").gameObject.AddComponent<UIButtonMessage>();
			vecDirects[1] = transform.Find("Right").gameObject.AddComponent<UIButtonMessage>();
			vecDirects[2] = transform.Find("Up").gameObject.AddComponent<UIButtonMessage>();
			vecDirects[3] = transform.Find("Down").gameObject.AddComponent<UIButtonMessage>();
			for(int i = 0; i < 4; i++) {
				vecDirects[i].target = gameObject;
				vecDirects[i].functionName = "OnClickIndicator";
			}
		}
		/// <summary>
		/// UIButtonMessage calls this with the clicked button. It maps the button to its Direction
		/// and sends OnClickHeroMove up the hierarchy, and ignores clicks while the local hero
		/// cannot move.
		/// </summary>
		private void OnClickIndicator(GameObject obj) {
			if(!GetComponentInParent<CoopMazeMap>().me.canMove) {
				return;	
			}
			for(int i = 0; i < 4; i++) {
				if(vecDirects[i].gameObject == obj) {
					SendMessageUpwards("OnClickHeroMove", (CoopMazeMap.Direction)i, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
		public void Show(Direction direct, bool show) {
			vecDirects[(int)direct].gameObject.SetActive(show);
		}
	}
	/// <summary>
	/// Shows messages one at a time; the head of the static queue is the visible toast.
	/// </summary>
	public class Toast : MonoBehaviour {
		
		private TweenAlpha tweenAlpha;
		private TweenPosition tweenPosition;
		private UILabel labelText;
		private string text;
		private static Queue<Toast> pendingToast = new Queue<Toast>();
		
		/// <summary>
		/// The first toast in an empty queue shows at once; later ones stay hidden until the one
		/// before vanishes.
		/// </summary>
		public void Init(string text) {
			gameObject.SetActive(false);
			this.text = text;
			
			if(pendingToast.Count == 0) {
				Show();
			}
			pendingToast.Enqueue(this);
		}
		public static void Clear() {
			pendingToast.Clear();
		}
		private void Show() {
			gameObject.SetActive(true);
			tweenAlpha = GetComponent<TweenAlpha>();
			tweenPosition = GetComponent<TweenPosition>();
			labelText = GetComponentInChildren<UILabel>();
			labelText.text = text;
			Invoke("OnVanish", 2f);
		}
		/// <summary>
		/// Two seconds after Show, the toast fades and slides out and destroys itself when the
		/// slide ends; it then leaves the queue and shows the next one.
		/// </summary>
		private void OnVanish() {
			tweenAlpha.enabled = true;
			tweenPosition.enabled = true;
			tweenPosition.onFinished = delegate(UITweener tween) {
				GameObject.Destroy(gameObject);
			};
			
			pendingToast.Dequeue();
			if(pendingToast.Count > 0) {
				pendingToast.Peek().Show();
			}
		}
	}
	
	/// <summary>
	/// Values serve as array indices in MoveIndicator, and CanMove treats those below 2 as
	/// horizontal, so the order must stay.
	/// </summary>
	public enum Direction {
		Left = 0,
		Right = 1,
		Up = 2,
		Down = 3,
	}
}
