/*
 * When separated rendering is on, runs after this camera renders and redraws the inventory, GUI
 * and map cameras once for each non-default render group. Each group's UI therefore appears only
 * in its own pass. Groups are hidden, shown one at a time, then all restored.
 */
using UnityEngine;

public class BloomPreRender : MonoBehaviour {
public static UIRenderGroup currentRenderGroup;

void OnPostRender()
{
    if (!GameConfig.separatedRendering)
    {
        return;
    }
    foreach (UIRenderGroup g in UIRenderGroup.allRenderGroups)
    {
        g.calculateShouldRender();
        if (!g.shouldRender)
        {
            continue;
        }
        // Every renderable group starts hidden so that each pass below shows just one group.
        g.hide();
    }
    foreach (UIRenderGroup g in UIRenderGroup.allRenderGroups)
    {
        if (g == UIRenderGroup.defaultRenderGroup())
        {
            continue;
        }
        if (!g.shouldRender)
        {
            continue;
        }
        // Cleared so that GUIPreRender's hooks skip these extra camera renders instead of toggling
        // groups in the middle of a pass.
        GUIPreRender.doingProperRender = false;
        currentRenderGroup = g;
        //display the entities that we're about to render
        g.show();
        if (g.showInventory && g.shouldRenderInventory)
        {
            CachedAccess.inventoryCamera.Render();
        }
        if (g.showGUI && g.shouldRenderGUI)
        {
            CachedAccess.guiCamera.Render();
        }
        if (g.renderMapCamera)
        {
            CachedAccess.mapCamera.Render();
        }
        //hide the entities so that they don't render next time.
        g.hide();
        GUIPreRender.doingProperRender = true;
    }
    foreach (UIRenderGroup g in UIRenderGroup.allRenderGroups)
    {
        if (!g.shouldRender)
        {
            continue;
        }
        g.show();
        if (g == UIRenderGroup.defaultRenderGroup() && g.showInventory && g.shouldRenderInventory)
        {
            CachedAccess.inventoryCamera.Render();
        }
    }
}
}
