/*
 * Adapts a Farseer body to the engine's render, position, rotation and destroy interfaces.
 * Positions are kept on the body in simulation units and converted to display units for the
 * engine. PhysicsGame.Add sets owner and then calls Init, which has to create the body. Render
 * clears the canvas, lets the subclass draw into it through RenderShape, and then renders it.
 */
using Red;
using System;
using GXPEngine;
using System.Collections.Generic;
using GXPEngine.Core;
using FarseerPhysics.Dynamics;
using IGameObject = GXPEngine.IGameObject;
using System.Drawing;

namespace GXPhysics {
	public abstract class AbstractPhysicsBody : IGameObject.IRenderable, IGameObject.ITickable, IGameObject.IObject, IGameObject.IPositionable, IGameObject.ZIndexable, IGameObject.IDestroyable, IGameObject.IUpdatable, IGameObject.IRotatable, IGameObject.ICenter {
		public static PhysicsGame game;

		private Canvas _canvas;

		protected System.Drawing.Graphics graphics {
			get { return _canvas.graphics; }
		}

		protected internal GXPEngine.Canvas canvas {
			get { return _canvas; }
			// Setting a new canvas destroys the old one, so a subclass can swap canvases without
			// leaving the previous one alive.
			set {
				if (_canvas != null) _canvas.Destroy();
				_canvas = value;
			}
		}

		public void Render(GLContext glContext) {
			_canvas.graphics.Clear(Color.Transparent);
			RenderShape(this.owner);

			_canvas.Render(glContext);
		}

		protected internal World owner;

		public abstract void RenderShape(World world);

		public virtual int zIndex { get; set; }
		public Vector2 positionSimulation {
			get {
				return body.Position;
			}
			set {
				body.Position = (Microsoft.Xna.Framework.Vector2)value;
			}
		}
		public Vector2 position {
			get {
				return positionSimulation.ToDisplay();
			}
			set {
				positionSimulation = value.ToSim();
			}
		}

		public Vector2 center {
			get {
				return ((Vector2)body.WorldCenter).ToDisplay();
			}
			set {
				// The offset between the mass centre and the origin is kept: with the centre 5 px
				// right of position, setting centre to (100, 0) puts position at (95, 0).
				Vector2 diff = this.center - this.position;
				this.position = value - diff;
			}
		}
		public Vector2 GetXY() { return position; }
		public void SetXY(Vector2 vec) { position = vec; }

		public float rotation {
			get {
				// Rotation is exposed in degrees and stored on the body in radians; without a body
				// it reads 0 and ignores writes.
				if (body == null) return 0;
				return (float)Util.ToDegrees(body.Rotation);
			}
			set {
				if (body == null) return;
				body.Rotation = (float)Util.ToRadians(value);
			}
		}

		public List<IGameObject.IDestroyable> children = new List<IGameObject.IDestroyable>();

		public abstract Body body { get; }

		protected AbstractPhysicsBody() { }

		protected internal abstract void Init(World world);

		public virtual void Tick() { }
		public virtual void Update() { }

		private bool destroyed = false;
		public event Action OnDestroy;
		public virtual void Destroy() {
			// The flag makes repeat calls return early, so OnDestroy and the destruction of
			// children happen only once.
			if (destroyed) return;

			destroyed = true;
			OnDestroy?.Invoke();

			Game.game.Remove(this);

			if(canvas != null) {
				canvas.Destroy();
				canvas = null;
			}

			foreach (IGameObject.IDestroyable d in children) d.Destroy();
		}
	}
}
