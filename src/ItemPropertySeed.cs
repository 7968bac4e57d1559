/*
 * Stores a plant name on a seed item, and update does nothing.
 */
using UnityEngine;
using System.Xml.Serialization;
using Sickhead.Engine.Util;

public class ItemPropertySeed : ItemProperty {
  public string plantName;

  public ItemPropertySeed() {
  }

  public override void update() {
  }
}
