/*
 * Draws a sprite on top of another game object and destroys it along with that object. Each frame
 * it copies the object's centre, or its position and origin, and rotation. By default its z-order
 * is one above the object's. When inInventory is set and an inventory sprite exists, that sprite
 * is drawn in its place.
 */
using GXPEngine;
using GXPEngine.Core;
using IGameObject = GXPEngine.IGameObject;

namespace BarcaCornea.Gameplay.Loader
{
    public class AttachedSprite : Sprite
    {
        private IGameObject.IObject attachTo;
        private bool useAttachedZIndex;

        public AttachedSprite(IGameObject.IObject attachTo, string path, bool useAttachedZIndex = true) : base(path)
        {
            this.attachTo = attachTo;
            this.attachTo.OnDestroy += () => this.Destroy();
            this.useAttachedZIndex = useAttachedZIndex;
        }

        /// <summary>
        /// While following the attached object, z-order is its zIndex plus one; with no object it
        /// is 0.
        /// </summary>
        public override int zIndex
        {
            get
            {
                if (!useAttachedZIndex)
                    return base.zIndex;

                if (attachTo == null)
                    return 0;

                return (attachTo as IGameObject.ZIndexable).zIndex + 1;
            }
            // Assignments are ignored while the z-order follows the attached object.
            set
            {
                if (!useAttachedZIndex)
                    base.zIndex = value;
            }
        }

        public bool inInventory { get; set; } = false;
        public Sprite inventorySprite { get; set; } = null;

        public override void Render(GLContext glContext)
        {
            var s = inInventory && inventorySprite != null ? inventorySprite : this;
            // A centre takes precedence; origin is copied only for objects placed by position.
            if (attachTo is IGameObject.ICenter)
                s.SetXY((attachTo as IGameObject.ICenter).center);
            else
            {
                s.SetXY((attachTo as IGameObject.IPositionable).GetXY());
                if (attachTo is IGameObject.IOrigin)
                    s.SetOrigin((attachTo as IGameObject.IOrigin).GetOrigin());
            }
            if (attachTo is IGameObject.IRotatable)
                s.rotation = (attachTo as IGameObject.IRotatable).rotation;
            
            // The own sprite goes through base.Render, since calling Render on itself would
            // recurse.
            if (s == this)
                base.Render(glContext);
            else
                s.Render(glContext);
        }
    }
}
