/// <summary>
/// Base transition that does nothing; subclasses override applyTransition to animate the layer's
/// entities.
/// </summary>
public class GUILayerTransition
{
    public GUILayer layer;

    public virtual void applyTransition(float t)
    {
    }
}
