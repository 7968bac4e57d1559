/*
 * A construction panel with five layer rows. Each row has a visibility toggle and a selectable
 * layer button, and a marker widget shows the selected row. Row i corresponds to
 * ItemLayerHelper.currentLayer i - 2, so layers -2 to 2 fill rows 0 to 4. createLayerGUIInterface
 * stores the newest instance in the static current, and destroy clears it. The static helpers read
 * current, so other code can ask whether a layer is shown without holding the panel. Each update
 * closes the panel once no activated construction bench of level 2 or higher remains.
 */
using System.Collections.Generic;

public class LayerGUIInterface : ExtensibleInterface
{
	public UI selectionWidget;

	public UI[] layerVisibility;

	public UI[] layers;

	public bool[] layerVisible;

	public float layoutOffsetX = 1f;

	public float layoutOffsetY = 0.5f;

	/// <summary>
	/// Per-row x step, multiplied by the row index. Its default of 0 puts every row at the same x.
	/// </summary>
	public static float horizontalOffset;

	/// <summary>
	/// The labels are indexed by row, so entry 0 labels layer -2.
	/// </summary>
	private string[] layerText = new string[]
	{
		"Front",
		"中前方",
		"Middle",
		"中后方",
		"Back"
	};

	public float layerButtonWidth = 1.5f;

	public float separationY = 1.4f;

	public float layerButtonHeight = 0.6f;

	public static LayerGUIInterface current = null;

	public override bool hasInventory()
	{
		return false;
	}

	public override List<ToolTipLine> getBaseToolTips()
	{
		string title = "建造图层";
		string description = "将物品移到不同的图层上";
		string verb = "单击打开！";
		return ToolTipLine.fromValues(
			title,
			description,
			verb
		);
	}

	public override void showContent()
	{
		// Each array has five slots, one for each layer from -2 to 2.
		this.layerVisibility = new UI[5];
		this.layers = new UI[5];
		this.layerVisible = new bool[5];
		GUIHelper helper = new GUIHelper();
		helper.defaultFont = "Handwriting";
		helper.textColor = UnityEngine.Color.black;
		for (int layerIndex = 4; layerIndex >= 0; layerIndex--)
		{
			this.layerVisibility[layerIndex] = helper.button("layervisible", string.Empty);
			this.layerVisibility[layerIndex].x = this.x + (float)layerIndex * LayerGUIInterface.horizontalOffset - 0.1f + this.layoutOffsetX;
			// Rows are spaced separationY / 2.1 apart around index 2.5. With separationY 1.4, row
			// 0 sits at y - 1.667 + 0.4 = y - 1.267, and row 4 sits at y + 1.4.
			this.layerVisibility[layerIndex].y = this.y + ((float)layerIndex - 2.5f) * this.separationY / 2.1f + this.layoutOffsetY - 0.1f;
			this.layerVisibility[layerIndex].width = 0.5f;
			this.layerVisibility[layerIndex].height = 0.5f;
			this.layerVisibility[layerIndex].displayObject.name = "Visible";
			this.layerVisibility[layerIndex].setParent(this);
			this.layers[layerIndex] = helper.button("layerbacking", this.layerText[layerIndex]);
			// The last term shifts the button left by half of the width beyond 0.75. With
			// layerButtonWidth 1.5, that shift is 0.375.
			this.layers[layerIndex].x = this.x - 0.48f + (float)layerIndex * LayerGUIInterface.horizontalOffset - 0.15f + this.layoutOffsetX - (this.layerButtonWidth - 0.75f) / 2f;
			this.layers[layerIndex].y = this.layerVisibility[layerIndex].y - 0.09f;
			this.layers[layerIndex].displayObject.name = "可选择的小工具";
			// The backing texture is addressed as a 2 by 5 tile grid. update later switches only
			// the first index between 0 and 1 to mark rows.
			this.layers[layerIndex].setTile(0, layerIndex, 2, 5);
			this.layers[layerIndex].width = this.layerButtonWidth;
			this.layers[layerIndex].height = this.layerButtonHeight;
			this.layers[layerIndex].setParent(this);
			UI icon = helper.image("fbuttons");
			// The icon index runs as 4 - layerIndex, so the icon order is the reverse of the row
			// order.
			icon.setTile(4 - layerIndex, 0, 12, 1);
			icon.width = 0.4f;
			icon.height = 0.4f;
			icon.x = this.layers[layerIndex].x + this.layers[layerIndex].width / 2f - icon.width / 2f;
			icon.y = this.layers[layerIndex].y + this.layers[layerIndex].height / 2f - icon.height / 2f;
			icon.setParent(this.layers[layerIndex]);
			icon.link = this.layers[layerIndex];
			this.layerVisible[layerIndex] = true;
		}
		this.selectionWidget = UI.create();
		this.selectionWidget.setTexture("gui/layerselectwidget");
		this.selectionWidget.x = this.x + this.layoutOffsetX;
		this.selectionWidget.y = this.y + this.layoutOffsetY;
		this.selectionWidget.setParent(this);
	}

	public override void hideContent()
	{
		// If showContent has not run, layerVisible is null and hiding does nothing.
		if (this.layerVisible != null)
		{
			for (int layerIndex = 0; layerIndex <= 4; layerIndex++)
			{
				this.layerVisibility[layerIndex].destroy();
				this.layers[layerIndex].destroy();
				this.selectionWidget.destroy();
			}
			this.layerVisibility = null;
			this.layers = null;
			this.selectionWidget = null;
		}
	}

	public override void update()
	{
		base.update();
		// Row handling is skipped while the content is hidden, but the bench check below still
		// runs.
		if (this.layerVisibility != null)
		{
			for (int i = 0; i < this.layerVisible.Length; i++)
			{
				if (!this.layerVisible[i])
				{
					// The toggle texture holds two halves: the left half is shown for a hidden
					// layer and the right half for a visible one.
					this.layerVisibility[i].setUVs(0f, 0f, 0.5f, 1f);
				}
				else
				{
					this.layerVisibility[i].setUVs(0.5f, 0f, 1f, 1f);
				}
				if (this.layerVisibility[i].mHit())
				{
					this.layerVisible[i] = !this.layerVisible[i];
				}
				// Only rows strictly below the selected row use tile column 1. With currentLayer
				// 0, rows 0 and 1 are marked and rows 2 to 4 are not.
				if (ItemLayerHelper.currentLayer + 2 > i)
				{
					this.layers[i].setTile(1, i);
				}
				else
				{
					this.layers[i].setTile(0, i);
				}
				if (this.layers[i].mHit())
				{
					// Clicking row 4, for example, selects layer 2.
					ItemLayerHelper.currentLayer = i - 2;
				}
			}
			// This expects currentLayer to be in -2 to 2 so that it indexes a row. With
			// layerButtonWidth 1.5, the marker sits 1.1 + 0.2 + 0.75 = 2.05 left of that row's
			// toggle.
			this.selectionWidget.parentOffsetX = this.layerVisibility[ItemLayerHelper.currentLayer + 2].parentOffsetX - 1.1f - 0.2f - (this.layerButtonWidth - 0.75f);
			this.selectionWidget.parentOffsetY = this.layerVisibility[ItemLayerHelper.currentLayer + 2].parentOffsetY;
			this.selectionWidget.visible = true;
		}
		if (!this.anyConstructionScreens())
		{
			this.destroy();
		}
	}

	public static LayerGUIInterface currentLayerGUI()
	{
		return LayerGUIInterface.current;
	}

	public static bool layerShouldBeVisible(int layer)
	{
		LayerGUIInterface layerGUIInterface = LayerGUIInterface.currentLayerGUI();
		if (layerGUIInterface == null || layerGUIInterface.layerVisible == null)
		{
			// With no open panel, or before showContent, every layer counts as visible. A layer
			// from -2 to 2 reads slot layer + 2.
			return true;
		}
		return layerGUIInterface.layerVisible[layer + 2];
	}

	public static bool visible()
	{
		return !(LayerGUIInterface.currentLayerGUI() == null);
	}

	public override void destroy()
	{
		base.destroy();
		LayerGUIInterface.current = null;
	}

	public static LayerGUIInterface createLayerGUIInterface()
	{
		LayerGUIInterface layerGUIInterface = new LayerGUIInterface();
		LayerGUIInterface.current = layerGUIInterface;
		layerGUIInterface.setupExtensibleInterface("constructionbox");
		return layerGUIInterface;
	}

	public bool anyConstructionScreens()
	{
		foreach (Item item in Item.allItems)
		{
			if (item.hasProperty("ConstructionBench"))
			{
				ItemPropertyConstructionBench itemPropertyConstructionBench = item.getProperty("ConstructionBench") as ItemPropertyConstructionBench;
				// Only benches that are activated and at level 2 or higher keep the panel open.
				if (itemPropertyConstructionBench.activated() && itemPropertyConstructionBench.level >= 2)
				{
					return true;
				}
			}
		}
		return false;
	}
}
