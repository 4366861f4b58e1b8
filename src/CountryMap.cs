/*
 * Draws one region's map, positions city markers and the dotted lines between them, and then
 * reveals them one by one. SetNextMap stores the region number and the direction, then runs the
 * AnimateOn chain: it aims the lines that lead to the neighbouring regions, sets the map sprite,
 * hides the dots and calls SetMap. SetMap reads lock and progress state from RegionDataManager,
 * sets each city's icon and places the major button. It then starts a tween chain in which
 * AnimateMapNodes and AnimateDottedLine call each other until every city has appeared. _curRegion
 * is 1-based and indexes Nodes, so it must be set before any of this runs.
 */
using UnityEngine;
using DG.Tweening;

public class CountryMap : MonoBehaviour {

	/// <summary>
	/// Holds the region art. SetMapImage resizes it to twice the sprite's native size.
	/// </summary>
	public UISprite Map;
	/// <summary>
	/// City markers in route order. Index i matches child "Node_{i+1}" of the current region's
	/// Nodes entry.
	/// </summary>
	public GameObject[] Cities;
	/// <summary>
	/// DottedLines[i] joins Cities[i] to Cities[i+1], so Cities needs at least one more entry than
	/// DottedLines.
	/// </summary>
	public GameObject[] DottedLines;
	/// <summary>
	/// One entry per region, at index region-1. Each entry holds children named "Node_1", "Node_2",
	/// and so on, which give the city positions.
	/// </summary>
	public GameObject[] Nodes;
    public GameObject PreviousRegionDottedLine;
    public GameObject NextRegionDottedLine;
    public float DotAnimInTime;
    public GameObject MajorButon;
    /// <summary>
    /// Index of the city being revealed. SetMap sets it to -1 so that the first increment in
    /// AnimateMapNodes gives 0.
    /// </summary>
    private int _animatingNode = 0;
    private int _curRegion;

    private Vector3 _nextDirection;
    private Vector3 _prevDirection;
    /// <summary>
    /// Width of one map page. It offsets neighbouring regions' nodes to the right or left and is
    /// the full width of the next-region line.
    /// </summary>
    private Vector3 _pageVector = new Vector3(2272, 0, 0);
    private Vector3 _currentMapRegionPosition;

    [Header("AnimTuning")]
    public float LineSpeed = 800;
    public float DotPunchScaleTime = 0.25f;

    public float DotPunchScaleAmount = 0.5f;
    public float DotPunchSclaleVibrato = 10;
    public float DotPunchSclaleElasticity = 1;

    public float ChangeCountryTransitionSpeed = 0.5f;

    private bool _isForward = true;

    private void SetMapImage() {
        // Regions 1 to 10 each pick a sprite, and any other value falls back to "USA".
        switch (_curRegion) {
            case 1:
                Map.spriteName = "USA";
                break;
            case 2:
                Map.spriteName = "UK";
                break;
            case 3:
                Map.spriteName = "Ireland";
                break;
            case 4:
                Map.spriteName = "France";
                break;
            case 5:
                Map.spriteName = "HongKong";
                break;
            case 6:
                Map.spriteName = "Japan";
                break;
            case 7:
                Map.spriteName = "Canada";
                break;
            case 8:
                Map.spriteName = "Australia";
                break;
            case 9:
                Map.spriteName = "Germany";
                break;
            case 10:
                Map.spriteName = "UAE";
                break;
            default:
			    Map.spriteName = "USA";
                break;
        }

        // Resets the widget to the sprite's native size before doubling, so repeated calls do not
        // keep growing it.
        Map.MakePixelPerfect();
		Map.width = Map.width*2;
		Map.height = Map.height*2;
    }

    private void AnimateOff() {
        // Leaving a region runs the same rebuild as entering one.
        AnimateOn();
    }

    private void AnimateOn()
    {
        UISprite nextLine = NextRegionDottedLine.GetComponentInChildren<UISprite>();
        nextLine.enabled = true;
        // Shows the next-region line at its full page width. When _isForward is true, SetMap hides
        // it again and AnimateNextRegionLine later regrows it from zero.
        nextLine.width = (int)_pageVector.x;

        PointNextRegionLine();
        PointPrevRegionLine();
        SetMapImage();
        HideDots();

        SetMap();
    }

    private void HideDots() {
        foreach (var city in Cities) {
            city.transform.localScale = Vector3.zero;
        }

        foreach (var dl in DottedLines) {
            dl.GetComponentInChildren<UISprite>().enabled = false;
        }
    }

    public void SetMap() {
    	SetMapImage();
        // Lock and completion come from CUR_VIEWING_REGION, while node layout uses _curRegion, so
        // both must refer to the same region.
        bool locked = RegionDataManager.Instance.GetIsRegionLocked(RegionDataManager.Instance.CUR_VIEWING_REGION);
        bool region_complete = RegionDataManager.Instance.IsEventTypeComplete(TTMissionTypes.major, RegionDataManager.Instance.CUR_VIEWING_REGION);

        if(MajorButon != null) {
            MajorButon.SetActive(false);
        }

        // current_major stays 0 for a locked region, takes the current major mission index when
        // the region is unlocked and unfinished, and becomes -1 when the region is complete.
        int current_major = 0;

        if(!locked && !region_complete) {
        	current_major = RegionDataManager.Instance.GetCurMajorMission(RegionDataManager.Instance.CUR_VIEWING_REGION).idx;
        }

        if(region_complete) {
            current_major = -1;
        }

        //MapNodes
        int city_id = 1;
        foreach (var city in Cities) {
            Transform node = Nodes[_curRegion-1].transform.FindChild("Node_"+city_id);
            if(node != null) {
                city.transform.position = node.position;
                //Start all dots at 0
                city.transform.localScale = Vector3.zero;
	            if(locked) {
		            city.GetComponent<MapMajorCity>().SetIcon(MapMajorCity.CityIconTypes.LOCKED);
	            }
	            else  {
		            // Example with current_major = 3: cities 1 and 2 get COMPLETE, city 3 gets
		            // CURRENT and its position is recorded, and cities 4 and up fall to the final
		            // else, which also sets CURRENT.
		            if(current_major == city_id) {
		                city.GetComponent<MapMajorCity>().SetIcon(MapMajorCity.CityIconTypes.CURRENT);
                        // Only updated when a city matches current_major. Otherwise
                        // GetCurrentMajorPosition keeps returning the previous value.
                        _currentMapRegionPosition = city.transform.position;
		            } else if(current_major > city_id) {
		                city.GetComponent<MapMajorCity>().SetIcon(MapMajorCity.CityIconTypes.COMPLETE);
                    } else if(current_major == -1) {
                        city.GetComponent<MapMajorCity>().SetIcon(MapMajorCity.CityIconTypes.COMPLETE);
		            } else {
		            	city.GetComponent<MapMajorCity>().SetIcon(MapMajorCity.CityIconTypes.CURRENT);
		            }
	            }
            }
            city_id++;
        }

        //Dotted Lines
        int i = 0;
        foreach (var dottedLine in DottedLines) {
        	if(Cities[i] != null) {
		    	dottedLine.transform.position = Cities[i].transform.position;
		    	// Each line sits at city i and faces city i+1. Its sprite width is the local
		    	// distance between them, which AnimateDottedLine later grows to.
		    	dottedLine.transform.LookAt(Cities[i+1].transform.position);
		    	float dist = Mathf.Abs(Vector3.Distance(Cities[i+1].transform.localPosition, Cities[i].transform.localPosition));
                dottedLine.GetComponentInChildren<UISprite>().width = (int)dist;
                //Start all lines at 0 width and disabled
                dottedLine.GetComponentInChildren<UISprite>().enabled = false;
		    }
		    i++;
        }

        if(!(current_major == -1)) {
            // Turns the 1-based mission index into a Cities index. A locked region gives 0 - 1 =
            // -1, which is clamped to 0, so the button goes on the first city.
            current_major--;
            if(current_major < 0){
                current_major = 0;
            }
            SetMajorButton(Cities[current_major].transform);
        }

        _animatingNode = -1;

        // The reveal starts after a one-second pause.
        AnimateMapNodesDelay();

        // When moving backwards, the next-region line stays visible at full width instead of being
        // redrawn.
        if(_isForward) {
            NextRegionDottedLine.GetComponentInChildren<UISprite>().enabled = false;
        }
    }

    private void SetMajorButton(Transform trans) {
        if(MajorButon != null) {
            MajorButon.SetActive(true);
            // Parents the button to the city so that it follows the city's scale and punch tweens.
            MajorButon.transform.parent = trans;
            MajorButon.transform.localScale = Vector3.one;
        }
	}

    public Vector3 GetCurrentMajorPosition() {
        return _currentMapRegionPosition;
    }

    private void PointNextRegionLine() {
        //Determine which region is next
        int idx = _curRegion+1;
        // Wraps around, so the last region's next region is region 1.
        if(idx > Nodes.Length) {
            idx = 1;
        }


        //Determine the location of the next region's edge
        Vector3 loc1 = Vector3.zero;
        Transform trans = Nodes[idx-1].transform.FindChild("Node_1");
        if(trans != null) {
            // Shifts the next region's first node one page to the right, into this region's
            // coordinate frame.
            loc1 = trans.localPosition + _pageVector;
        }


        //Determine the location we're starting from, on this region's edg
        trans = Nodes[_curRegion-1].transform.FindChild("Node_5");
        if(trans != null) {
            NextRegionDottedLine.transform.localPosition = trans.transform.localPosition;
        }


        //Set and position everything
        NextRegionDottedLine.transform.LookAt(transform.TransformPoint(loc1));
    }

    private void PointPrevRegionLine() {
        //Determine which region is previous
        int idx = _curRegion-1;
        // Wraps around, so region 1's previous region is the last one.
        if(idx < 1) {
            idx = Nodes.Length;
        }


        //Determine the location of the previous region's edge
        Vector3 loc1 = Vector3.zero;
        Transform trans = Nodes[idx-1].transform.FindChild("Node_5");
        if(trans != null) {
            // Shifts the previous region's Node_5 one page to the left. The line starts at this
            // region's Node_1, mirroring PointNextRegionLine.
            loc1 = trans.localPosition - _pageVector;
        }


        //Determine the location we're starting from, on this region's edg
        trans = Nodes[_curRegion-1].transform.FindChild("Node_1");
        if(trans != null) {
            PreviousRegionDottedLine.transform.localPosition = trans.transform.localPosition;
        }


        //Set and position everything
        PreviousRegionDottedLine.transform.LookAt(transform.TransformPoint(loc1));
    }


    private void AnimateMapNodesDelay() {
		float timer = 1;
		// Tweens a local variable from 1 to 1 over one second, used only as a one-second timer
		// before AnimateMapNodes.
		DOTween.To(()=> timer, x=> timer = x, 1, 1).OnComplete(AnimateMapNodes);
	}

    private void AnimateMapNodes() {
        _animatingNode ++;
        // Each call reveals city _animatingNode. The captured copy node keeps the index the punch
        // callback needs, because _animatingNode keeps changing.
        if(_animatingNode < Cities.Length ) {
            int node = _animatingNode;
            Cities[_animatingNode].transform.DOScale(Vector3.one, DotAnimInTime).OnComplete(() => PunchCityScale(node));
        }

        // Every city except the last also grows its outgoing line. That tween's OnComplete calls
        // AnimateMapNodes again, which continues the chain.
        if(_animatingNode < Cities.Length - 1) {
            AnimateDottedLine();
        }

        // The chain ends at the last city, and when moving forward it draws the line toward the
        // next region.
        if(_animatingNode == Cities.Length - 1 && _isForward) {
            AnimateNextRegionLine();
        }
    }

    private void PunchCityScale(int node) {
        AudioManager.instance.PlayTickSound();
        // Uses fixed vibrato 10 and elasticity 1.
        Cities[node].transform.DOPunchScale(Vector3.one * DotPunchScaleAmount, DotPunchScaleTime, 10, 1f);
    }

    private void AnimateDottedLine() {
        UISprite line = DottedLines[_animatingNode].GetComponentInChildren<UISprite>();
        int width = line.width;
        line.width = 0;
        line.enabled = true;
        // Duration is proportional to length. For example, a 400 px line at LineSpeed 800 takes
        // 0.5 s.
        float time = width/LineSpeed;
        DOTween.To(()=> line.width, x=> line.width = x, width, time).OnComplete(AnimateMapNodes);
    }

    private void AnimateNextRegionLine() {
        UISprite line = NextRegionDottedLine.GetComponentInChildren<UISprite>();
        int width = (int)_pageVector.x;
        line.width = 0;
        line.enabled = true;
        // 2272 / 800 gives about 2.84 s at the default speed.
        float time = width/LineSpeed;
        DOTween.To(()=> line.width, x=> line.width = x, width, time);
    }

    private void Update() {
        
	}

    /// <summary>
    /// curViewRegion is 1-based and must be no greater than Nodes.Length. isForward controls
    /// whether the next-region line is redrawn.
    /// </summary>
    public void SetNextMap(int curViewRegion, bool isForward = true) {
        _curRegion = curViewRegion;
        _isForward = isForward;
        AnimateOff();
    }

}
