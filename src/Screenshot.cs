/*
 * Shoot renders a 256x256 portrait of an enemy into a Texture2D. Spawn clears the previous preview
 * under SpawnPosition and spawns a new one. The enemy is put in preview mode with its shield and
 * UI hidden. An orthographic camera is then aimed just above it and sized from its collider
 * bounds. The camera renders into a temporary RenderTexture, which is read back and released.
 */
using UnityEngine;

public class ScreenShot : MonoBehaviour
{
    public Camera cam;
    private Bounds targetBounds;

    public Transform SpawnPosition;
    public Transform LookAtTarget;
    
    public Texture2D Shoot(EnemySpawnData enemyData)
    {

        RenderTexture renderTex = new RenderTexture(256,
                                        256,
                                        16);
        // ReadPixels reads from the active render texture, so the new one must be made active
        // before reading.
        RenderTexture.active = renderTex;

        cam.targetTexture = renderTex;
        GameObject TargetObject = Spawn(enemyData);

        TargetObject.transform.LookAt(LookAtTarget);

        var enemy =TargetObject.GetComponent<Enemy>();
        enemy.PreviewMode = true;
        enemy.ShieldGO.SetActive(false);
        enemy.transform.Find("UI").gameObject.SetActive(false);

        targetBounds = TargetObject.GetComponent<Collider>().bounds;

        cam.orthographic = true;
        
        // The camera aims 5.5 units above the enemy's pivot.
        cam.transform.LookAt(TargetObject.transform.position+new Vector3(0,5.5f,0));
        // orthographicSize is half the visible height, so half the bounds diagonal frames the
        // enemy. For example, 3x4x0 bounds give a magnitude of 5 and a size of 2.5.
        cam.orthographicSize = targetBounds.size.magnitude * 0.5f;

        cam.Render();

        Texture2D image = new Texture2D(256, 256);
        image.ReadPixels(new Rect(0, 0, renderTex.width, renderTex.height), 0, 0);
        image.Apply();
        // Resets the active target and the camera so later rendering goes back to the screen.
        RenderTexture.active = null;
        cam.targetTexture = null;
        Destroy(renderTex);
        return image;
    }

    public void setRenderer(GameObject obj, bool status)
    {
        var renderers = new System.Collections.Generic.List<Renderer>();
        renderers.Add(obj.GetComponent<Renderer>());
        renderers.AddRange(obj.GetComponentsInChildren<Renderer>());

        foreach (Renderer rend in renderers)
        {
            // Skips the object's own Renderer when it has none.
            if (rend != null)
            {
                rend.enabled = status;
            }
        }
    }

    private GameObject Spawn(EnemySpawnData enemyData)
    {
        for (int i = 0; i < SpawnPosition.transform.childCount; i++)
        {
            // Destroy takes effect only at the end of the frame, so the old preview is hidden
            // first to keep it out of this frame's render.
            setRenderer(SpawnPosition.transform.GetChild(i).gameObject, false);
            Destroy(SpawnPosition.transform.GetChild(i).gameObject);
        }
        var go = enemyData.Spawn(SpawnPosition.position, null, Quaternion.identity);
        // Parenting the new enemy to SpawnPosition lets the next Shoot find and clear it.
        go.transform.parent = SpawnPosition;
        return go;
    }
}
