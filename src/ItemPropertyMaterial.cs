/*
 * Records an item's material types and treats the first as primary. When the property is added it
 * applies that type's properties; when added or loaded it retextures eligible parts of the model;
 * and it prefixes the item's name with the material's display name. Parts named handle take the
 * second entry, and all other parts take the first.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ItemPropertyMaterial : ItemProperty {
    public List<string> materialTypes = new List<string>();

    public override void addedOrUnserialized() {
        base.addedOrUnserialized();
        // With no types there is nothing to index, so retexturing stops after logging an error.
        if (materialTypes.Count == 0) {
            Logging.logError("空材料类型：" + item.definition.name);
            return;
        }

        List<GameObject> objects = GameObjectTools.getAllGameObjects(item.gameObject);
        foreach (GameObject gobj in objects) {
            if (validForMaterialSwap(gobj)) {
                int index = getSwapIndex(gobj);
                // E.g. a handle part on an item with a single material type has index 1 against a
                // count of 1 and is skipped.
                if (index >= materialTypes.Count) {
                    Debug.Log("交换指数超出材料类型");
                    continue;
                }
                string tex = getTextureForMaterialType(materialTypes[index], item.definition.name);
                if (tex == string.Empty) {
                    Debug.Log("空纹理");
                    continue;
                }
				Material mat = GameObjectTools.getMaterial(gobj);
                MaterialTools.setMaterialTexture(mat, "objects/" + tex, string.Empty);
            }
        }
    }

    public int getSwapIndex(GameObject gobj) {
        if (gobj.name == "handle") {
            return 1;
        }
        return 0;
    }

    public void setMaterialType(string mat) {
        materialTypes = new List<string> { mat };
    }

    public bool validForMaterialSwap(GameObject gobj) {
        // Walks up the parents: a part qualifies only if it and each ancestor pass these rules
        // before the walk reaches the item's own object.
        if (gobj.transform.parent != null && gobj.name == "window") {
            return false;
        }
        if (gobj.name == "ropes") {
            return false;
        }
        // This test comes before the Item-component check, so the owning object, which carries the
        // Item, is accepted while a nested item and its subtree are refused.
        if (gobj == item.gameObject) {
            return true;
        }
        if (gobj.GetComponent("Item") != null) {
            return false;
        }
        if (item.definition.name.Contains("sail") && gobj.name.Contains("Box050")) {
            return false;
        }
        if (item.definition.name.Contains("plank") && gobj.name.Contains("Object")) {
            return false;
        }
        if (gobj.name.Contains("noswap")) {
            return false;
        }
        if (gobj.transform.parent != null) {
            return validForMaterialSwap(gobj.transform.parent.gameObject);
        }
        return true;
    }

    public override void added() {
        base.added();
        if (materialTypes.Count > 0) {
            MaterialType mtype = MaterialTypes.getMaterialType(materialTypes[0]);
            mtype.applyProperties(item);
        }
    }

    public MaterialType getPrimaryMaterialType() {
        if (materialTypes.Count == 0) {
            Logging.logError("空材料类型：" + item.definition.name);
            // Falls back to wood0 instead of failing on an empty list.
            return MaterialTypes.getMaterialType("wood0");
        }
        return MaterialTypes.getMaterialType(materialTypes[0]);
    }

    public string getTextureForMaterialType(string material, string modelName) {
        MaterialType mtype = MaterialTypes.getMaterialType(material);
        // Metal, bone and stone types are tested before the model name, so the treebranch rule
        // does not apply to them; a wood type such as wood3 becomes treebranch-tex3 for treebranch
        // models and treediffuse-3 otherwise.
        if (mtype.textureType.Contains("metal")) {
            return mtype.textureType.Replace("metal", "metal");
        }
        if (mtype.textureType.Contains("bone")) {
            return mtype.textureType.Replace("bone", "bonestex");
        }
        if (mtype.textureType.Contains("stone")) {
            return mtype.textureType;
        }
        if (modelName.Contains("treebranch")) {
            return mtype.textureType.Replace("wood", "treebranch-tex");
        }
        return mtype.textureType.Replace("wood", "treediffuse-");
    }

    public List<string> nameSkips() {
        List<string> skips = new List<string>();
        string type = getPrimaryMaterialType().displayName.ToLower();
        skips.Add(type);

        // Rock and stone count as the same word, so either one in a name blocks the prefix.
        if (type == "rock") {
            skips.Add("stone");
        }
        if (type == "stone") {
            skips.Add("rock");
        }

        return skips;
    }

    public override string modifyName(string name) {
        if (materialTypes.Count == 0) {
            Logging.logError("空材料类型：" + item.definition.name);
            return name;
        }
        foreach (string skip in nameSkips()) {
            // E.g. a primary type of stone leaves the name Stone Axe unchanged, while a type
            // displayed as Oak turns Plank into Oak Plank.
            if (name.ToLower().Contains(skip))
                return name;
        }
        if (getPrimaryMaterialType() != null) {
            string ret = getPrimaryMaterialType().displayName + " " + name;
            ret = ret.Replace("树", "树");
            return ret;
        }
        return name;
    }

    public override void update() {
        base.update();

    }
}
