/*
 * Builds editor UI elements with shared settings (font, text colour, an optional layer) and
 * arranges them in a small layout tree. The element factories create a UI, apply the helper's
 * settings and return it. vert, horiz, overlay, pad and rows wrap elements or other layouts in
 * Layout nodes and compute where each child sits. attachLayout then flattens the tree into
 * absolute UI positions, shifted by a point and optionally parented. Layout.flatten turns the
 * child positions that LayoutHoriz and LayoutVert fill in through compute into entity coordinates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GUIHelper{
	/// <summary>
	/// When set, text, image, modelDisplay, empty, button and backing move their elements onto this
	/// layer; tickbox and slider do not use it.
	/// </summary>
	public GUILayer layerOverride;
	/// <summary>
	/// Copied from UI when the helper is constructed; backing reads UI.screenWidth and
	/// UI.screenHeight directly.
	/// </summary>
	public float screenWidth = UI.screenWidth;
	public float screenHeight = UI.screenHeight;
	public bool addToLayer = true;
	/// <summary>
	/// Empty means the global UI.defaultFont is left as it is.
	/// </summary>
	public string defaultFont = string.Empty;
	public Color textColor = Color.white;
	public GUIHelper(){}
	/// <summary>
	/// Creates a fresh layer, sets its t to 1, adds it to GUILayer.orphanedLayers and makes it the
	/// override for elements created after this call.
	/// </summary>
	public void makeNewLayer(){
		layerOverride = new GUILayer();
		layerOverride.addDefaultTransitions(true);
		layerOverride.t = 1;
		GUILayer.orphanedLayers.Add(layerOverride);
	}
	public UI text(string txt,float mult = 1,int length = 20){
		// UI.defaultFont is global, so it is swapped only around the creation calls and restored
		// before returning, which leaves other UI creation on the normal font.
		string old = UI.defaultFont;
		if (defaultFont != string.Empty){
			UI.defaultFont = defaultFont;
		}
		UI display = UI.create();
		display.maxLength = length;
		// The size is halved and then scaled by mult, so mult 2 keeps the default size.
		display.textSize *= 0.5f * mult;
		display.baseColor = textColor;
		display.setText(txt,-1);
		display.setAlpha(1);
		if (layerOverride != null){
			display.setLayer(layerOverride);
		}
		UI.defaultFont = old;
		return display;
	}
	public Tickbox tickbox(string txt){
		string old = UI.defaultFont;
		if (defaultFont != string.Empty){
			UI.defaultFont = defaultFont;
		}
		Tickbox t = Tickbox.createTickbox(txt);
		t.gadget.dampen *= 0.3f;
		UI.defaultFont = old;
		return t;
	}
	public Slider slider(string txt){
		string old = UI.defaultFont;
		if (defaultFont != string.Empty){
			UI.defaultFont = defaultFont;
		}
		Slider s = Slider.createSlider();
		s.text.textSize /= 3;
		s.text.setText(txt,-1);
		s.height /= 2;
		UI.defaultFont = old;
		return s;
	}
	public UI image(string path){
		UI image = UI.create();
		image.setTexture(path);
		if (layerOverride != null){
			image.setLayer(layerOverride);
		}
		return image;
	}
	public UIModelDisplay modelDisplay(string model, bool useItems = false){
		UIModelDisplay disp = UIModelDisplay.createModelDisplay();
		disp.useItems = useItems;
		disp.setModel(model);
		if (layerOverride != null){
			disp.setLayer(layerOverride);
		}
		return disp;
	}
	public UI empty(){
		UI screenSquish = UI.create();
		screenSquish.baseAlpha = 0;
		if (layerOverride != null){
			screenSquish.setLayer(layerOverride);
		}
		return screenSquish;
	}
	public Button button(string path,string txt = ""){
		string old = UI.defaultFont;
		if (defaultFont != string.Empty){
			UI.defaultFont = defaultFont;
		}
		Button b = Button.createButton();
		b.textDisplay.setText(txt,-1);
		// Any path containing "button" (such as "buttonselected") cuts the height to 40%. An empty
		// path keeps the button's default texture.
		if (path.Contains("button")){
			b.height *= 0.4f;
		}
		if (path != string.Empty){
			b.setTexture(path);
		}else{

		}
		if (layerOverride != null){
			b.setLayer(layerOverride);
			b.textDisplay.setLayer(layerOverride);
		}
		b.textDisplay.baseColor = textColor;
		// The button's name is its label text.
		b.name = txt;
		UI.defaultFont = old;
		return b;
	}
	public UI backing(){
		UI backing = UI.create();
		// Makes a black sheet at 85% opacity, centred on the screen and 5% larger than it, so its
		// edges lie off screen.
		backing.baseAlpha = 0.85f;
		backing.anchor = true;
		backing.shouldFloat = false;
		backing.x = UI.screenWidth / 2.0f;
		backing.y = UI.screenHeight / 2.0f;
		backing.width = UI.screenWidth * 1.05f;
		backing.height = UI.screenHeight * 1.05f;
		backing.setTexture("gui/black");
		if (layerOverride != null){
			backing.setLayer(layerOverride);
		}
		return backing;
	}
	public Layout overlay(object[] objs){
		List<Layout> c = wrapWithLayouts(objs);
		LayoutOverlay lo = new LayoutOverlay();
		lo.children = c;
		lo.compute();
		return lo;
	}
	public LayoutVert vert(object[] objs,float padding = 0.1f){
		List<Layout> c = wrapWithLayouts(objs);
		LayoutVert lv = new LayoutVert();
		lv.padding = padding;
		lv.children = c;
		lv.compute();
		return lv;
	}
	public LayoutHoriz horiz(object[] objs,float padding = 0.1f){
		List<Layout> c = wrapWithLayouts(objs);
		LayoutHoriz lh = new LayoutHoriz();
		lh.padding = padding;
		lh.children = c;
		lh.compute();
		return lh;
	}
	/// <summary>
	/// The pad's size is fixed to the given width and height, with obj as its only child.
	/// </summary>
	public LayoutPad pad(object obj,float width,float height){
		LayoutPad p = new LayoutPad();
		p.children.Add(wrap(obj));
		p._width = width;
		p._height = height;
		p.compute();
		return p;
	}
	/// <summary>
	/// Layouts pass through unchanged; anything else is cast to UI, so any other type throws
	/// InvalidCastException. The wrapper's getWidth and getHeight read the entity live, while
	/// _width and _height keep the size at wrap time.
	/// </summary>
	public Layout wrap(object o){
		if (o is Layout){
			return (Layout)o;
		}
		UI u = (UI)o;
		Layout l = new Layout();
		l.entity = u;
		l._width = l.entity.width;
		l._height = l.entity.height;
		return l;
	}
	/// <summary>
	/// Splits objs into horizontal rows of at most width items and stacks them with vert. For
	/// example, 5 items with width 2 give rows of 2, 2 and 1. A width of 1 or less gives one item
	/// per row.
	/// </summary>
	public Layout rows(object[] objs,float padding,int width){
		List<Layout> vertLayouts = new List<Layout>();
		List<object> toAdd = new List<object>();
		for (int n = 0; n < objs.Length; n++){
			toAdd.Add (objs[n]);
			if (toAdd.Count >= width){
				vertLayouts.Add ((Layout)horiz(toAdd.ToArray(),padding));
				toAdd = new List<object>();
			}
		}
		if (toAdd.Count > 0){
			vertLayouts.Add((Layout)horiz(toAdd.ToArray(),padding));
		}
		return vert(vertLayouts.ToArray(),padding);
	}
	/// <summary>
	/// Unlike wrap, this also copies a UI's alignOverride onto its wrapper, so LayoutVert can align
	/// that item on its own.
	/// </summary>
	public List<Layout> wrapWithLayouts(object[] objs){
		List<Layout> c = new List<Layout>();
		foreach (object o in objs){
			if (o is Layout){
				c.Add((Layout)o);
			}else{
				Layout l = wrap(o);
				if (o is UI){
					l.alignOverride = ((UI)o).alignOverride;
				}
				c.Add(l);
			}
		}
		return c;
	}
	/// <summary>
	/// Flattening places each entity relative to the layout's centre at the origin, and this loop
	/// then shifts it by x, y. The render group is set before updateLocation and the parent after
	/// it.
	/// </summary>
	public void attachLayout(Layout l,float x,float y,UI parent = null){
		List<UI> all = l.flatten(0,0,true);
		foreach (UI u in all){
			u.x += x;
			u.y += y;
			if (parent != null){
				u.setRenderGroupRecursively(parent.renderGroup);
			}
			u.updateLocation(false);
			if (parent != null){
				u.setParent(parent);
			}
		}
	}
}

/// <summary>
/// A node of the layout tree. A leaf holds one UI entity. An inner node holds children whose x, y
/// are measured from the node's lower-left corner, while the node's own x, y is its centre.
/// </summary>
public class Layout{
	public UI entity;
	public float x;
	public float y;
	public float _width;
	public float _height;
	public List<Layout> children = new List<Layout>();
	/// <summary>
	/// -100 means no override; LayoutVert treats any value above -50 as an override.
	/// </summary>
	public int alignOverride = -100;
	public Layout(){
		x = 0;
		y = 0;
		_width = 0;
		_height = 0;
	}
	public virtual float getWidth(){
		if (entity != null){
			return entity.width;
		}
		return 0;
	}
	public virtual float getHeight(){
		if (entity != null){
			return entity.height;
		}
		return 0;
	}
	public virtual void compute(){
		
	}
	/// <summary>
	/// A leaf returns its entity, placed at x, y plus the offsets. An inner node gives its children
	/// an offset moved back by half its own size, which turns corner-relative child positions into
	/// absolute centres. compute runs first, so sizes are current; with setPlacement false the
	/// entities are only collected.
	/// </summary>
	public virtual List<UI> flatten(float xoff = 0,float yoff = 0,bool setPlacement = true){
		compute();
		List<UI> all = new List<UI>();
		if (entity != null){
			if (setPlacement){
				entity.x = x + xoff;
				entity.y = y + yoff;
			}
			all.Add(entity);
		}else{
			foreach (Layout l in children){
				List<UI> these = l.flatten(xoff + x - getWidth() / 2.0f,yoff + y - getHeight() / 2.0f,setPlacement);
				foreach (UI e in these){
					all.Add(e);
				}
			}
		}
		return all;
	}
	public float greatestWidth(List<Layout> objs){
		float width = 0;
		foreach (Layout l in objs){
			float lw = l.getWidth();
			if (lw > width){
				width = lw;
			}
		}
		return width;
	}
	public float greatestHeight(List<Layout> objs){
		float height = 0;
		foreach (Layout l in objs){
			float lh = l.getHeight();
			if (lh > height){
				height = lh;
			}
		}
		return height;
	}
}

/// <summary>
/// Places children side by side from left to right, each centred vertically on the tallest child's
/// height.
/// </summary>
public class LayoutHoriz : Layout{
	public float padding;
	public LayoutHoriz(){}
	public override void compute (){
		_height = greatestHeight(children);
		_width = 0;
		foreach (Layout l in children){
			// Widths 1 and 2 with padding 0.1 give x = 0.5, then 2.1. The total is 3.2, less the
			// trailing padding, so 3.1. With no children, _width ends at -padding.
			l.x = _width + l.getWidth() / 2.0f;
			l.y = _height / 2.0f;
			_width += l.getWidth() + padding;
		}
		_width -= padding;
	}
	public override float getWidth (){
		return _width;
	}
	public override float getHeight (){
		return _height;
	}
}
