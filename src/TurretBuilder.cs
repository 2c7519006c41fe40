/*
 * Acts as a singleton that spawns a new TurretBase for placement and then commits or cancels it.
 * It gathers colliders tagged "TurretArea" as build areas. CreateTurret starts THCreateTurret,
 * which puts the base at the centre of the area nearest the camera's view and switches the UI to
 * BuildMode. After one frame it reads the base's validity and, if the spot is taken, searches
 * outward in rings for a free one, then snaps the height to the terrain. TurretBuildConfirm either
 * charges money and starts Building status or destroys the base, and clears CreatedTurretBase
 * either way. TurretBase reads CreatedTurretBase to know which base may be dragged.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BE;
using Sirenix.OdinInspector;
using UnityEngine;

public class TurretBuilder : MonoBehaviour
{
    public GameObject Prefab;
    public List<Collider> Areas = new List<Collider>();
    /// <summary>
    /// Non-null only while a base is being placed; CheckBuildingNow reports exactly this.
    /// </summary>
    public TurretBase CreatedTurretBase;


    private static TurretBuilder _instance;
    public static TurretBuilder getInstance()
    {
        // Awake and Start also assign the instance, so this lookup only matters when it is called
        // before they run.
        if (_instance == null)
        {
            _instance = FindObjectOfType<TurretBuilder>();
        }
        return _instance;
    }
    void Start()
    {
        // Rebuilds the area list without adding NullClick components, unlike getColliders.
        Areas = new List<Collider>();
        foreach (var go in GameObject.FindGameObjectsWithTag("TurretArea"))
        {
            var col = go.GetComponent<Collider>();
            if (col == null) continue;
            Areas.Add(col);

        }
        _instance = this;
        HideAreas();
    }

    /// <summary>
    /// Odin's Button attribute makes this runnable from the inspector; it also adds a NullClick to
    /// every area that lacks one.
    /// </summary>
    [Button]
    public void getColliders()
    {
        Areas = new List<Collider>();
        foreach (var go in GameObject.FindGameObjectsWithTag("TurretArea"))
        {
            var col = go.GetComponent<Collider>();
            if (col == null) continue;
            Areas.Add(col);
            if (col.GetComponent<NullClick>() == null)
                col.gameObject.AddComponent<NullClick>();
        }
    }

    void Awake()
    {
        getColliders();
        _instance = this;
    }

    void Update()
    {
    }

    /// <summary>
    /// Menüde gösterilmek için oluşturlacak Turreti prefabı nerede ise oraya spawnlanır.
    /// </summary>
    /// <param name="turret"> oluşacak turret tipi </param>
    public void CreateTurret(int turret) // Burada oluştur silahı
    {
        if (HelperManager.isActive() )
        {
            HelperManager.instance.CompleteStep(HelperManager.ESteps.Select_TurretInStore);
        }
        // Without any area or a prefab, nothing is spawned.
        if (Areas.Count > 0 && Prefab)
        {
            StartCoroutine(THCreateTurret(turret));
        }
    }

    public Collider getAreaFromCamera()
    {
        // Starts with the first area; Areas is non-empty here because CreateTurret checks it.
        var t = Areas[0];

        // Falls back to the screen centre at the near clip plane, which the first terrain hit
        // along the camera's forward ray replaces.
        Vector3 CreatePosition = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height / 2, Camera.main.nearClipPlane));
        RaycastHit[] hit = Physics.RaycastAll(Camera.main.transform.position,
            Camera.main.transform.forward);
        if (hit.Where(x => x.collider.tag == "Terrain").Count() > 0)
        {
            RaycastHit h = hit.Where(x => x.collider.tag == "Terrain").FirstOrDefault();
            CreatePosition = h.point;
        }

        float distance = 0;
        foreach( Collider c in Areas)
        {
            var d = Vector3.Distance(c.transform.position, CreatePosition);
            // A distance of 0 means no area has been taken yet; for distances 12, 5, 9 the area at
            // 5 is kept.
            if(distance == 0)
            {
                t = c;
                distance = d;
            }
            else if(d < distance)
            {
                t = c;
                distance = d;
            }
        }
        return t;
        
    }
    public IEnumerator THCreateTurret(int turret)
    {
        Vector3 startPosition = getAreaFromCamera().bounds.center;
        

        var go = Instantiate(Prefab, startPosition, Quaternion.identity);
        CreatedTurretBase = go.GetComponent<TurretBase>();
        CreatedTurretBase.SetTurret((Turret.ETurret)turret);
        CreatedTurretBase.SetBuildMode(true);
        UIPanelShop.getInstance().Hide();
        GameUI.getInstance().ScreenMode = GameUI.EScreenMode.BuildMode;
        var ui = GameUI.getInstance();
        if (ui.SelectedTurret)
            ui.SelectedTurret.setSelected(false);
        if (ui.BottomUpgradeButton.activeSelf)
            ui.HideUpgradeButton();
        

        // Waits one frame so the new base's Update has set the value that getIsInBuildArea
        // returns.
        yield return null;
            Vector3 addPosition = Vector3.zero;
        if (!CreatedTurretBase.getIsInBuildArea())
        {
            // The search steps the angle by 0.1 radians; after a full turn the radius grows by 2,
            // giving rings 1, 3, 5 … 79, and it gives up once the radius passes 80.
            float angle = 0;
            float radius = 1;
            addPosition = new Vector3(Mathf.Sin(angle),0, Mathf.Cos(angle)) * radius;
            bool area = true;
            while (!CheckAreaWithEdges(CreatedTurretBase, addPosition) )
            {
                angle += 0.1f;
                addPosition = new Vector3(Mathf.Sin(angle),0, Mathf.Cos(angle)) * radius;
                if(angle > 6.29f)
                {
                    angle = 0;
                    radius += 2f;
                }
                if (radius > 80)
                {
                    area = false;
                    Debug.Log("Müsait yer bulunamadı ! ( radius : "+radius+" -  angle : "+angle+" )");
                    break;
                }
            }
            // The offset is applied only when a free spot was found; otherwise the base stays at
            // the area centre.
            if (area)
            {
                CreatedTurretBase.transform.position += addPosition;

            }
        }
        // Subtracting 10 × down starts the ray 10 units above the base, so terrain a little higher
        // than the base is still hit.
        RaycastHit[] hits = Physics.RaycastAll(CreatedTurretBase.transform.position-(10*Vector3.down), Vector3.down, 500);
        if (hits.Where(x => x.collider.tag == "Terrain").Count() > 0)
        {
            Vector3 newPreview = CreatedTurretBase.transform.position;
            newPreview.y = hits.Where(x => x.collider.tag == "Terrain").FirstOrDefault().point.y;
            CreatedTurretBase.transform.position = newPreview;
        }

        if(HelperManager.isActive() 
            && !HelperManager.instance.isCompletedStep(HelperManager.ESteps.Click_ConfirmBuildOkeyButton))
        {
            HelperManager.instance.PlayStep(HelperManager.ESteps.Click_ConfirmBuildOkeyButton);
        }
        yield return null;
    }
    /// <summary>
    /// Tests placement with physics rays at a given offset, so the spiral search can try spots
    /// without moving the base.
    /// </summary>
    bool CheckAreaWithEdges(TurretBase tbase, Vector3 addPosition)
    {

        // Needs an "EdgeRaycasts" child on the base.
        Transform edgeRays = tbase.transform.Find("EdgeRaycasts");
        foreach (Transform t in edgeRays)
        {
            RaycastHit[] hits = Physics.RaycastAll(t.position + Vector3.up * 100 + addPosition, Vector3.down, 500);
            bool isInArea = false;
            foreach (RaycastHit hit in hits)
            {
                if (hit.collider.gameObject == tbase.gameObject) continue;
                // Any turret under an edge point fails right away; the base's own collider is
                // skipped above.
                if (hit.collider.tag == "Turret") return false;
                if (hit.collider.tag == "TurretArea")
                    isInArea = true;
            }
            // Each edge point must have a TurretArea below it.
            if (!isInArea) return false;
        }

        return true;
    }
    /// <summary>
    /// Turret kurulurken onaylanıp onaylanmadığını belirtir.
    /// </summary>
    /// <param name="Okey"></param>
    public void TurretBuildConfirm(bool Okey)
    {
        if (CreatedTurretBase == null) return;
        if (Okey)
        {
            if(HelperManager.isActive() &&  !HelperManager.instance.isCompletedStep(HelperManager.ESteps.Click_ConfirmBuildOkeyButton))
            {
                HelperManager.instance.CompleteStep(HelperManager.ESteps.Click_ConfirmBuildOkeyButton);
            }
            // Build mode is turned off first so Update stops tinting, then the turret's Money is
            // charged and the reference is cleared so the base can be selected in OnMouseUp.
            CreatedTurretBase.SetBuildMode(false);
            CreatedTurretBase.GetTurret().setStatus(Turret.ETurretStatus.Building);
            CreatedTurretBase.CrackBuild.SetActive(true);
            GameManager.getInstance().GiveMoney(-CreatedTurretBase.GetTurret().Money);
            GameUI.getInstance().ScreenMode = GameUI.EScreenMode.GameUI;
            CreatedTurretBase = null;
            return;
        }
        else
        {
            // Cancelling destroys the base without charging.
            Destroy(CreatedTurretBase.gameObject);
            GameUI.getInstance().ScreenMode = GameUI.EScreenMode.GameUI;
            CreatedTurretBase = null;
        }
    }

    /// <summary>
    /// Turret kurulabilir alanı gösterir.
    /// </summary>
    public void ShowAreas()
    {
        foreach (Collider a in Areas)
        {
            a.gameObject.alpha(0.2f, 0, 0.2f);
        }
    }
    /// <summary>
    /// Turret kurulabilir alanı gizler.
    /// </summary>
    public void HideAreas()
    {
        foreach (Collider a in Areas)
        {
            a.gameObject.alpha(0.2f, 0.2f, 0);
        }
    }
    /// <summary>
    /// Şuan dünya üzerinde bir turret kuruluyor mu ( ON BUILD MODE) kontrolünü yapar.
    /// </summary>
    /// <returns></returns>
    public bool CheckBuildingNow()
    {
        return CreatedTurretBase != null;
    }

    public void SetLookCameraPosition( Vector3 position)
    {
        transform.position = position;
        // Places the builder 55 units behind the given position along its own forward axis.
        transform.position += transform.forward * -55;
    }
}
