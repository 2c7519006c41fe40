/*
 * Manages a turret base that holds one Turret child loaded from Resources, lets the player place
 * it, and handles selecting and upgrading it. While build mode is on, Update follows a drag
 * started in OnMouseDown across the terrain and reads the base's edge and centre trigger colliders
 * to decide whether the spot is valid. It then tints the floor and arrows green or red and enables
 * or disables the confirm button to match. OnMouseUp selects a placed base for the upgrade UI,
 * deselects every other base, and advances the helper steps. UpgradeNextLevel charges for the next
 * level and sets Downing, and CompleteDawning swaps in the next-level prefab and sets Building.
 * Start must run before the mouse handlers or Update, because they use the builder and colliders
 * it caches.
 */
using BitBenderGames;
using BE;
using UnityEngine;
using UnityEngine.UI;
public class TurretBase : MonoBehaviour
{
    public GameObject Floor;
    public GameObject[] Arrows;
    public Projector ProjectorGO;
    public GameObject LevelUPGO;
    public GameObject NameGO;
    public Text NameText;
    public GameObject CrackBuild;

    /// <summary>
    /// Set only by SetBuildMode; when false, Update does nothing.
    /// </summary>
    private bool _buildMode;
    /// <summary>
    /// True from OnMouseDown on the base being placed until the next OnMouseUp.
    /// </summary>
    private bool _isBuildMoving;
    private TurretBuilderCollider[] _edgeColliders;
    private TurretBuilderCollider _turretCollider;

    private Turret _turret;
    TurretBuilder _tb;
    Collider _terrainCollider;
    
    private void Awake()
    {
        // The range projector stays hidden until the base is selected or put into build mode.
        ProjectorGO.enabled = false;
    }

    void Start()
    {
        // Needs children named "EdgeColliders" and "TurretCollider" and an object tagged
        // "Terrain"; Transform.Find returns null when a child is missing.
        _edgeColliders = transform.Find("EdgeColliders").GetComponentsInChildren<TurretBuilderCollider>();
        _turretCollider = transform.Find("TurretCollider").GetComponent<TurretBuilderCollider>();
        _terrainCollider = GameObject.FindGameObjectWithTag("Terrain").GetComponent<Collider>();
        // TurretBuilderCollider skips triggers from IgnoreGameObject, so the base's own collider
        // never counts against it.
        _turretCollider.IgnoreGameObject = gameObject;
        _tb = TurretBuilder.getInstance();
    }

    void OnMouseDown()
    {
        if (WUtils.isPointerOverGameUI())
            return;
        // Only the base currently being placed can be dragged; camera panning is turned off so the
        // drag moves the turret instead of the view.
        if (_tb.CreatedTurretBase == this)
        {
            _isBuildMoving = true;
            MobileTouchCamera.getInstance().Enable = false;
        }
    }

    public void setSelected(bool selected)
    {
        ProjectorGO.enabled = selected;
        // Reads _turret, so SetTurret must have run first; when deselected, the level-up marker
        // shows only if the turret reports ReadyNextLevel.
        if (selected) LevelUPGO.SetActive(false);
        else LevelUPGO.SetActive(_turret.ReadyNextLevel());
        NameGO.SetActive(selected);
        // The projector's first child is shown only for the base that GameUI holds as
        // SelectedTurret.
        if (selected && GameUI.getInstance().SelectedTurret == this)
            ProjectorGO.gameObject.transform.GetChild(0).gameObject.SetActive(true);
        else
            ProjectorGO.gameObject.transform.GetChild(0).gameObject.SetActive(false);
    }
    void OnMouseUp()
    {
        if (WUtils.isPointerOverGameUI())
            return;

        // Any release ends the drag and turns camera panning back on, even if this base was not
        // being dragged.
        _isBuildMoving = false;
        MobileTouchCamera.getInstance().Enable = true;
         
        // A helper step is waiting for this base to be picked while another turret is being
        // placed, so that placement is thrown away and the screen returns to GameUI, letting the
        // selection below go ahead.
        if (HelperManager.isActive() 
            && HelperManager.instance.WaitingSteps == HelperManager.ESteps.Select_LevelUpTarret 
            && HelperManager.instance.WaitingSelectObject == gameObject
            && GameUI.getInstance().ScreenMode == GameUI.EScreenMode.BuildMode
            && _tb.CreatedTurretBase != null)
        {
            GameObject.Destroy(_tb.CreatedTurretBase.gameObject);
            GameUI.getInstance().ScreenMode = GameUI.EScreenMode.GameUI;
            _tb.CreatedTurretBase = null;
        }
        // Only placed bases are selected, only on the GameUI screen, and not when the release ends
        // a camera drag.
        if ( _tb.CreatedTurretBase != this && GameUI.getInstance().ScreenMode == GameUI.EScreenMode.GameUI && !MobileTouchCamera.getInstance().IsDragging )
        {
            GameUI.getInstance().SelectedTurret = this;
            GameUI.getInstance().ShowUpgradeButton(_turret);
            var turrets = FindObjectsOfType<TurretBase>();
            // Every TurretBase in the scene is updated, and only this one ends up selected.
            foreach (TurretBase tb in turrets)
            {
                tb.setSelected(tb == this);
            }
            if ( HelperManager.isActive() 
                && HelperManager.instance.WaitingSelectObject == gameObject && !HelperManager.instance.isCompletedStep(HelperManager.ESteps.Select_LevelUpTarret))
            {
                HelperManager.instance.CompleteStep(HelperManager.ESteps.Select_LevelUpTarret);
                HelperManager.instance.PlayStep(HelperManager.ESteps.Click_TurretUpgradeButton);
            }
        }
    }
    
    public void UpgradeNextLevel()
    {
        if (_turret.Level == _turret.MaximumLevel || _turret.getNextLevelTurret() == null)
        {
            Debug.LogError("Turret son seviye veya bir sonraki turret seviyesinin prefabı bulunamadı.");
            return;
        }
        // The cost is passed as a negative amount; a next level costing 150 gives GiveMoney(-150).
        GameManager.getInstance().GiveMoney(-_turret.getNextLevelTurret().Money);
        CrackBuild.SetActive(true);
        _turret.setStatus(Turret.ETurretStatus.Downing);
        GameUI.getInstance().RedrawUpgradeButton();
    }
    public void CompleteDawning()
    {
        // Replaces the child turret with the next level's prefab; a level 2 turret of type X loads
        // "Turrets/X_3".
        SetTurret(_turret.TurretType, _turret.Level + 1);
        _turret.setStatus(Turret.ETurretStatus.Building);
        GameUI.getInstance().RedrawUpgradeButton();
    }
    void Update()
    {
        if (_buildMode)
        {
            if (_isBuildMoving)
            {
                // mousepos bilgisini al.
                RaycastHit hit;
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                // The ray is tested only against the terrain collider, so other colliders cannot
                // block the drag.
                if( _terrainCollider.Raycast(ray, out hit, Mathf.Infinity))
                    transform.position = hit.point;
            }

            bool isInBuildArea = true;
            // Every edge collider must be inside a tagged area; one outside is enough to fail.
            foreach (TurretBuilderCollider tbc in _edgeColliders)
            {
                if (!tbc.inTagCollider)
                {
                    isInBuildArea = false;
                    break;
                }
            }
            // The centre collider must also not be touching anything with its own CheckTagName.
            if (isInBuildArea)
                isInBuildArea = !_turretCollider.inTagCollider;

            // Cached for getIsInBuildArea, which TurretBuilder reads one frame after spawning.
            this.isInBuildArea = isInBuildArea;
            var g = GameUI.getInstance();
            // The confirm button is changed only while the screen is in BuildMode.
            if (g.ScreenMode == GameUI.EScreenMode.BuildMode)
                g.Build_ConfirmButton.interactable = isInBuildArea;
            if (isInBuildArea)
            {
                SetTurretColor(Color.green);
                return;
            }
            SetTurretColor(Color.red);
        }

    }
    private bool isInBuildArea;
    public bool getIsInBuildArea()
    {
        return isInBuildArea;
    }
    /// <summary>
    /// Switches placement checks, the range projector, the floor and the name label on or off
    /// together.
    /// </summary>
    public void SetBuildMode(bool status)
    {
        _buildMode = status;
        ProjectorGO.enabled = status;
        Floor.SetActive(status);
        NameGO.SetActive(status);

    }
    /// <summary>
    /// Loads the prefab from "Turrets/&lt;enum name&gt;_&lt;Level&gt;" as a child of this base,
    /// destroying any existing turret first.
    /// </summary>
    public void SetTurret(Turret.ETurret turret, int Level = 1)
    {
        if (_turret != null)
        {
            Destroy(_turret.gameObject);
            LevelUPGO.SetActive(false);
        }
        string TurretID = System.Enum.GetName(typeof(Turret.ETurret), turret) + "_" + Level;

        var t = Resources.Load("Turrets/" + TurretID) as GameObject;

        var go = Instantiate(t, transform, false);
        go.transform.localPosition = Vector3.zero;
        _turret = go.GetComponent<Turret>();
        _turret.LoadSkill();
        _turret.SetTurretBase(this);
        // The projector's size is set to the attack range, so its circle shows the turret's reach.
        ProjectorGO.orthographicSize = _turret.BulletSettings.getAttackRange();
        // Two lines: the type name, then the level inside a rich-text colour tag.
        NameText.text = System.Enum.GetName(typeof(Turret.ETurret), turret)+ "\r\n<color=#FFB769FF>LEVEL " + Level+"</color>";
    }

    public Turret GetTurret()
    {
        return _turret;
    }

    /// <summary>
    /// Turretin zemin ve ok rengini değiştiriyor.
    /// </summary>
    /// <param name="color"></param>
    void SetTurretColor(Color color)
    {
        if (Floor != null)
            Floor.GetComponent<Renderer>().material.color = color;
        if (Arrows != null)
        {
            foreach (GameObject go in Arrows)
            {
                // The arrows are tinted through the shader's "_TintColor" property, not
                // material.color.
                go.GetComponent<Renderer>().material.SetColor("_TintColor", color);
            }
        }
    }

    Transform _editorCL = null;
    /// <summary>
    /// o Transformun gizmos kısımlarını geliştiriyor.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        // In the editor, runs the same downward-ray test as TurretBuilder.CheckAreaWithEdges, with
        // no offset, for each EdgeRaycasts child.
        _editorCL = transform.Find("EdgeRaycasts");
        if (_editorCL != null)
        {
            foreach (Transform t in _editorCL)
            {
                bool HasTurretArea = false;
                // Each ray starts 100 units above the point and runs 500 units down, so it reaches
                // ground well below the base.
                RaycastHit[] hits = Physics.RaycastAll(t.position + Vector3.up * 100 , Vector3.down, 500);
                bool isInArea = false;
                foreach (RaycastHit hit in hits)
                {
                    if ( hit.collider.gameObject == gameObject) continue;
                    if (hit.collider.tag == "Turret")
                        HasTurretArea = true;
                    if (hit.collider.tag == "TurretArea")
                        isInArea = true;
                }
                Color color = Color.green;
                // A cube is red if its ray hits a Turret or misses every TurretArea, and green
                // otherwise.
                if (HasTurretArea || !isInArea)
                    color = Color.red;
                Gizmos.color = color;

                Gizmos.DrawCube(t.position , new Vector3(0.5f, 10, 0.5f));
            }
        }
    }
}
