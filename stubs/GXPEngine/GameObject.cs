// Stand-in for the GXPEngine game engine: the base of every object in the game, with its place,
// rotation, scale, children and destruction, written from the project's calls.
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using GXPEngine.Core;
using GXPEngine.IGameObject;
using Red;

namespace GXPEngine {
	public class GameObject : IObject, IDestroyable, IRenderable, ITickable, IPositionable, ZIndexable, IRotatable {
		private readonly List<GameObject> children = new List<GameObject>();
		private GameObject parent;
		private bool destroyed;

		protected float _rotation;

		public float x { get; set; }
		public float y { get; set; }
		public float scaleX { get; set; } = 1;
		public float scaleY { get; set; } = 1;
		/// <summary>In degrees.</summary>
		public virtual float rotation { get => _rotation; set => _rotation = value; }
		public virtual int zIndex { get; set; }

		public Game game => Game.game;

		public event Action OnDestroy;

		public void SetXY(float x, float y) {
			this.x = x;
			this.y = y;
		}

		public void SetXY(Vector2 vec) => SetXY(vec.x, vec.y);

		public Vector2 GetXY() => new Vector2(x, y);

		public void SetScaleXY(float scaleX, float scaleY) {
			this.scaleX = scaleX;
			this.scaleY = scaleY;
		}

		public virtual void Render(GLContext glContext) { }

		public virtual void Tick() { }

		/// <summary>From now on the child's x and y are relative to this object, and it is destroyed with it.</summary>
		public void AddChild(GameObject child) {
			child.parent?.children.Remove(child);
			child.parent = this;
			children.Add(child);
		}

		/// <summary>The transform from the space that this object's own x and y are in to the screen.</summary>
		internal Matrix ParentMatrix() => parent == null ? new Matrix() : parent.WorldMatrix();

		/// <summary>The transform from this object's own space to the screen.</summary>
		internal Matrix WorldMatrix() {
			Matrix m = ParentMatrix();
			m.Translate(x, y);
			m.Rotate(rotation);
			if (scaleX != 0 && scaleY != 0) m.Scale(scaleX, scaleY);
			return m;
		}

		/// <summary>The screen position of a point given in the space that this object's x and y are in.</summary>
		public Vector2 TransformPoint(float x, float y) {
			System.Drawing.PointF[] p = { new System.Drawing.PointF(x, y) };
			ParentMatrix().TransformPoints(p);
			return p[0];
		}

		public virtual void Destroy() {
			if (destroyed) return;
			destroyed = true;
			OnDestroy?.Invoke();
			foreach (GameObject child in children.ToArray()) child.Destroy();
			parent?.children.Remove(this);
			Game.game?.Remove(this);
		}
	}
}
