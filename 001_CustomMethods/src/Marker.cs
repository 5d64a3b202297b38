/*
 * Points an on-screen arrow at a target that has left the camera view. CreateMarker spawns the
 * Indicator prefab under BattleObject, and Init sets the target. Each Update hides the arrow while
 * the target is inside the viewport. Otherwise it rotates the arrow toward the target and pins it
 * to the edge of a 500 by 600 rectangle.
 */
using UnityEngine;


/// <summary>
/// 필드 보스 마커 
/// </summary>
public class Marker : MonoBehaviour
{
    #region Field Property
    private static GameObject m_Parent;

    public GameObject Background;
    public GameObject Mark;
    private GameObject m_Target;
    private Vector3 m_Direction;
    #endregion
    
    private void Awake()
    {
    }
	
	private void Update () 
    {
	    // Does nothing until Init has set a target, or after the target has been destroyed.
	    if (m_Target)
        {
            Camera cam = Camera.main;
            if(cam == null) return;

            Vector3 screen = cam.WorldToViewportPoint(m_Target.transform.position);
            if (screen.x <= 1 && screen.x >= 0 && screen.y <= 1 && screen.y >= 0)
            {
                Hide(true);
                return;
            }

            Hide(false);

            m_Direction = m_Target.transform.position - cam.transform.position;
            m_Direction.Normalize();
    
            m_Direction = cam.worldToCameraMatrix * m_Direction;
            m_Direction.z = 0.0f;

            float angle = Vector3.Angle(m_Direction, Vector3.up);

            // The cross product's z equals the direction's x, so targets to the right get a
            // negative, clockwise angle.
            if (Vector3.Cross(m_Direction, Vector3.up).z > 0)
                angle = -angle;

            transform.localRotation = Quaternion.identity;
            transform.Rotate(0, 0, angle);

            // Keeps the mark upright while its parent turns.
            Mark.transform.rotation = Quaternion.identity;

            float offset = 0.0f;
            Vector3 pos = new Vector3();

            // Scales the direction to reach x = ±250, or y = ±300 if that comes first. For
            // example, (0.6, 0.8) gives 250/0.6 ≈ 417 and 0.8 × 417 ≈ 333 > 300, so the offset
            // becomes 375 and the position (225, 300). A zero x gives infinity and falls into the
            // y branch.
            offset = 250.0f / Mathf.Abs(m_Direction.x);
            if (Mathf.Abs(offset * m_Direction.y) > 300.0f)
            {
                offset = 300.0f / Mathf.Abs(m_Direction.y);
                pos = m_Direction * offset;
            }
            else
            {
                pos = m_Direction * offset;
            }
            
            transform.localPosition = pos;
        }
	}

    public void Init(GameObject target)
    {
        m_Target = target;
    }

    public void Hide(bool bflag)
    {
        Mark.SetActive(!bflag);
        Background.SetActive(!bflag);
    }

    public static Marker CreateMarker()
    {
        if (m_Parent == null)
        {
            m_Parent = GameObject.Find("BattleObject");
        }

        Object prefab = Resources.Load("Prefabs/Battle/Indicator");
        if (prefab)
        {
            GameObject o = Instantiate(prefab) as GameObject;
            if (o)
            {
                o.name = "Indicator";
                o.transform.parent = m_Parent.transform;
                o.transform.localPosition = Vector3.zero;
                o.transform.localScale = Vector3.one;
                return o.GetComponent<Marker>();
            }
        }

        return null;
    }
}
