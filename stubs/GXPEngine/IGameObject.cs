// Stand-in for the GXPEngine game engine: the interfaces of GXPEngine.IGameObject that the
// project's objects implement, written from the project's calls.
using System;
using GXPEngine.Core;
using Red;

namespace GXPEngine.IGameObject {
	public interface IDestroyable {
		void Destroy();
	}

	public interface IObject {
		event Action OnDestroy;
		void Destroy();
	}

	public interface IRenderable {
		void Render(GLContext glContext);
	}

	public interface ITickable {
		void Tick();
	}

	public interface IUpdatable {
		void Update();
	}

	public interface IPositionable {
		Vector2 GetXY();
		void SetXY(Vector2 vec);
	}

	public interface ZIndexable {
		int zIndex { get; set; }
	}

	public interface IRotatable {
		float rotation { get; set; }
	}

	public interface ICenter {
		Vector2 center { get; }
	}

	public interface IOrigin {
		Vector2 GetOrigin();
	}
}
