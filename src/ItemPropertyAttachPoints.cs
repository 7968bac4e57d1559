/*
 * Keeps named attach points on an item, each accepting a set of attach classes, and finds the
 * points that match a class and the child object each point names.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemPropertyAttachPoints : ItemProperty {
    public List<AttachPoint> points = new List<AttachPoint>();

    public override void update() {

    }

    public void addPoint(string name, string[] classes) {
        AttachPoint point = new AttachPoint();
        point.name = name;
        for(int i = 0; i < classes.Length; i++) {
            point.attachClasses.Add(classes[i]);
        }
        points.Add(point);
    }

    public List<AttachPoint> getPointsFor(string attachClass) {
        List<AttachPoint> pointsFor = new List<AttachPoint>();
        foreach(AttachPoint point in points) {
            // Matching is exact string equality; the result is a new list, empty when no point
            // matches.
            if(point.validForClass(attachClass)) {
                pointsFor.Add(point);
            }
        }
        return pointsFor;
    }

    public GameObject pointGameObject(AttachPoint ap) {
        List<GameObject> allObjects = GameObjectTools.getAllGameObjects(item.gameObject);
        foreach(GameObject obj in allObjects) {
            // The first object in the hierarchy with the point's name wins; the result is null if
            // none matches.
            if(obj.name == ap.name) {
                return obj;
            }
        }
        return null;
    }

}

public class AttachPoint {
    public string name;

    public List<string> attachClasses = new List<string>();

    public bool validForClass(string attachClass) {
        foreach(string acls in attachClasses) {
            if(acls == attachClass) {
                return true;
            }
        }
        return false;
    }
}
