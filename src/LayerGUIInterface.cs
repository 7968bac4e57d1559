using System.Collections.Generic;

public class LayerGUIInterface : ExtensibleInterface
{
	public UI selectionWidget;

	public UI[] layerVisibility;

	public UI[] layers;

	public bool[] layerVisible;

	public float layoutOffsetX = 1f;

	public float layoutOffsetY = 0.5f;

	public static float horizontalOffset;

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
		string line = "建造图层";
		string line2 = "将物品移到不同的图层上";
		string line3 = "单击打开！";
		return ToolTipLine.fromValues(
			line,
			line2,
			line3
		);
	}

	public override void showContent()
	{
		// The five layers are stored by index layer + 2, so layer -2 maps to index 0 and layer 2
		// to index 4.
		this.layerVisibility = new UI[5];
		this.layers = new UI[5];
		this.layerVisible = new bool[5];
		GUIHelper gUIHelper = new GUIHelper();
		gUIHelper.defaultFont = "Handwriting";
		gUIHelper.textColor = UnityEngine.Color.black;
		for (int num = 4; num >= 0; num--)
		{
			this.layerVisibility[num] = gUIHelper.button("layervisible", string.Empty);
			this.layerVisibility[num].x = this.x + (float)num * LayerGUIInterface.horizontalOffset - 0.1f + this.layoutOffsetX;
			this.layerVisibility[num].y = this.y + ((float)num - 2.5f) * this.separationY / 2.1f + this.layoutOffsetY - 0.1f;
			this.layerVisibility[num].width = 0.5f;
			this.layerVisibility[num].height = 0.5f;
			this.layerVisibility[num].displayObject.name = "Visible";
			this.layerVisibility[num].setParent(this);
			this.layers[num] = gUIHelper.button("layerbacking", this.layerText[num]);
			this.layers[num].x = this.x - 0.48f + (float)num * LayerGUIInterface.horizontalOffset - 0.15f + this.layoutOffsetX - (this.layerButtonWidth - 0.75f) / 2f;
			this.layers[num].y = this.layerVisibility[num].y - 0.09f;
			this.layers[num].displayObject.name = "可选择的小工具";
			this.layers[num].setTile(0, num, 2, 5);
			this.layers[num].width = this.layerButtonWidth;
			this.layers[num].height = this.layerButtonHeight;
			this.layers[num].setParent(this);
			UI uI = gUIHelper.image("fbuttons");
			// The icon tile runs opposite to the index, so index 0 uses tile 4.
			uI.setTile(4 - num, 0, 12, 1);
			uI.width = 0.4f;
			uI.height = 0.4f;
			uI.x = this.layers[num].x + this.layers[num].width / 2f - uI.width / 2f;
			uI.y = this.layers[num].y + this.layers[num].height / 2f - uI.height / 2f;
			uI.setParent(this.layers[num]);
			uI.link = this.layers[num];
			// All layers start visible each time the content is shown.
			this.layerVisible[num] = true;
		}
		this.selectionWidget = UI.create();
		this.selectionWidget.setTexture("gui/layerselectwidget");
		this.selectionWidget.x = this.x + this.layoutOffsetX;
		this.selectionWidget.y = this.y + this.layoutOffsetY;
		this.selectionWidget.setParent(this);
	}

	public override void hideContent()
	{
		// layerVisible is set only by showContent, so the guard skips teardown when the content
		// was never shown.
		if (this.layerVisible != null)
		{
			for (int num = 0; num <= 4; num++)
			{
				this.layerVisibility[num].destroy();
				this.layers[num].destroy();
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
		if (this.layerVisibility != null)
		{
			for (int i = 0; i < this.layerVisible.Length; i++)
			{
				if (!this.layerVisible[i])
				{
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
				// Buttons at or below the current layer's index use the second tile column,
				// marking the range up to the selected layer.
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
					ItemLayerHelper.currentLayer = i - 2;
				}
			}
			// The selection widget follows the row of the current layer; currentLayer must stay
			// within -2..2 for this index.
			this.selectionWidget.parentOffsetX = this.layerVisibility[ItemLayerHelper.currentLayer + 2].parentOffsetX - 1.1f - 0.2f - (this.layerButtonWidth - 0.75f);
			this.selectionWidget.parentOffsetY = this.layerVisibility[ItemLayerHelper.currentLayer + 2].parentOffsetY;
			this.selectionWidget.visible = true;
		}
		// The panel closes itself once no activated construction bench of level 2 or higher
		// exists.
		if (!this.anyConstructionScreens())
		{
			this.destroy();
		}
	}

	public static LayerGUIInterface currentLayerGUI()
	{
		return LayerGUIInterface.current;
	}

	/// <summary>
	/// With no panel open, or before its content is shown, every layer counts as visible.
	/// </summary>
	public static bool layerShouldBeVisible(int layer)
	{
		LayerGUIInterface layerGUIInterface = LayerGUIInterface.currentLayerGUI();
		if (layerGUIInterface == null || layerGUIInterface.layerVisible == null)
		{
			return true;
		}
		return layerGUIInterface.layerVisible[layer + 2];
	}

	public static bool visible()
	{
		LayerGUIInterface layerGUIInterface = LayerGUIInterface.currentLayerGUI();
		return !(layerGUIInterface == null);
	}

	/// <summary>
	/// Clears the static reference so later lookups see no open panel.
	/// </summary>
	public override void destroy()
	{
		base.destroy();
		LayerGUIInterface.current = null;
	}

	/// <summary>
	/// Registers the new panel as current before setup, so calls made during setup already find it.
	/// </summary>
	public static LayerGUIInterface createLayerGUIInterface()
	{
		LayerGUIInterface layerGUIInterface = new LayerGUIInterface();
		LayerGUIInterface.current = layerGUIInterface;
		layerGUIInterface.setupExtensibleInterface("constructionbox");
		return layerGUIInterface;
	}

	public bool anyConstructionScreens()
	{
		foreach (Item current in Item.allItems)
		{
			if (current.hasProperty("ConstructionBench"))
			{
				ItemPropertyConstructionBench itemPropertyConstructionBench = current.getProperty("ConstructionBench") as ItemPropertyConstructionBench;
				if (itemPropertyConstructionBench.activated() && itemPropertyConstructionBench.level >= 2)
				{
					return true;
				}
			}
		}
		return false;
	}
}
