using UnityEngine;

namespace Framework
{
	// The framework's event signatures: the sender first, then what the event is about.

	public delegate void GenericEventHandler();

	public delegate void SenderEventHandler(object sender);

	public delegate void ObjectEventHandler(object sender, object value);

	public delegate void FloatEventHandler(object sender, float value);

	public delegate void IntEventHandler(object sender, int value);

	public delegate void ColliderEventHandler(object sender, Collider collider);
}
