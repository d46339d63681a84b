/*
 * Makes its object follow the mouse, snapped to whole world units. A left click places a copy of
 * finalObject on an empty cell and a right click removes the tile there; clicks over UI are
 * ignored.
 */
using UnityEngine;

public class TemplateScript : MonoBehaviour
{

    [SerializeField] private GameObject finalObject;
    private Vector2 mousePos;
    [SerializeField] private LayerMask allTilesLayer;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        // Rounds each axis to the nearest integer, so (2.6, -1.4) becomes (3, -1).
        transform.position = new Vector2(Mathf.Round(mousePos.x), Mathf.Round(mousePos.y));

        if (Input.GetMouseButtonDown(0) && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
        {
            // A zero-direction ray tests only the point itself, against the allTilesLayer layers.
            RaycastHit2D thingGround = Physics2D.Raycast(transform.position, Vector2.zero, Mathf.Infinity, allTilesLayer);
            if (thingGround.collider == null)
            {
                Instantiate(finalObject, transform.position, Quaternion.identity);
            }
        }
        if (Input.GetMouseButtonDown(1) && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
        {
            RaycastHit2D obj = Physics2D.Raycast(transform.position, Vector2.zero, Mathf.Infinity, allTilesLayer);
            if (obj.collider != null)
            {
                Destroy(obj.collider.gameObject);
            }
        }
    }

}
