/*
 * A click on empty scene space that is not over game UI deselects the current turret and hides its
 * upgrade button, but only in the normal game screen mode.
 */
using UnityEngine;

public class NullClick : MonoBehaviour {

    private void OnMouseUp()
    {
        if (WUtils.isPointerOverGameUI())
        {
            return;
        }

        Click();
    }

    public static void Click()
    {
        var gameUI = GameUI.getInstance();
        if (gameUI.ScreenMode == GameUI.EScreenMode.GameUI)
        {
            if (gameUI.SelectedTurret != null)
            {
                // A camera drag that ends over empty space does not count as a click, so panning
                // keeps the selection.
                if (!BitBenderGames.MobileTouchCamera.getInstance().IsDragging)
                {
                    gameUI.SelectedTurret.setSelected(false);
                    gameUI.SelectedTurret = null;
                    gameUI.HideUpgradeButton();
                }
            }
        }

    }
}
