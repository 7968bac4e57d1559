/*
 * Stacks child layouts vertically, aligning each one left, centre or right within the widest
 * child.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LayoutVert : Layout{
	public float padding;
	public int align;
	public LayoutVert(){}
	public override void compute (){
		_width = greatestWidth(children);
		_height = 0;
		List<Layout> copy = Tools.clone(children);
		// Working on a reversed copy gives the first child the largest y, while children keeps its
		// order.
		copy.Reverse();
		foreach (Layout l in copy){
			int useAlign = align;
			// -1 aligns the left edge, 0 centres and 1 aligns the right edge. An alignOverride
			// above -50 replaces align.
			if (l.alignOverride > - 50){
				useAlign = l.alignOverride;
			}
			if (useAlign == -1){
				l.x = l.getWidth() / 2.0f;
			}
			if (useAlign == 0){
				l.x = _width / 2.0f;
			}
			if (useAlign == 1){
				l.x = _width - l.getWidth() / 2.0f;
			}
			l.y = _height + l.getHeight() / 2.0f;
			_height += l.getHeight() + padding;
		}
		_height -= padding;
	}
	public override float getWidth (){
		return _width;
	}
	public override float getHeight (){
		return _height;
	}
}
