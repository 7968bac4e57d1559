/*
 * Around each render of its camera, hides every enabled non-default render group beforehand and
 * shows enabled groups again afterwards. Only the default group's UI is therefore drawn by this
 * camera. Both hooks do nothing while BloomPreRender's extra passes clear doingProperRender, or
 * when separated rendering is off.
 */
using UnityEngine;

public class GUIPreRender : MonoBehaviour {
    public static bool doingProperRender = true;

	void OnPreRender()
    {
        if (!doingProperRender)
        {
            return;
        }
        if (!GameConfig.separatedRendering)
        {
            return;
        }
        foreach (UIRenderGroup g in UIRenderGroup.allRenderGroups)
        {
            // With debugTest set, both hooks hide every group.
            if (debugTest)
            {
                g.hide();
            }
            else
            {
                if (g == UIRenderGroup.defaultRenderGroup())
                {
                    continue;
                }
                if (!g.enabled)
                {
                    continue;
                }
                
                g.hide();
            }
        }
    }

    void OnPostRender()
    {
        if (!doingProperRender)
        {
            return;
        }
        if (!GameConfig.separatedRendering)
        {
            return;
        }
        foreach (UIRenderGroup g in UIRenderGroup.allRenderGroups)
        {
            if (debugTest)
            {
                g.hide();
            }
            else
            {
                if (!g.enabled)
                {
                    continue;
                }
                g.show();
            }
        }
    }

    public static bool debugTest = false;
}
