// Stand-in for the Easy Touch Controls joystick: its vertical axis keeps the speed the game sets and the
// value the host pushes it to.
using UnityEngine;

public class ETCJoystick : MonoBehaviour
{
	public ETCAxis axisY = new ETCAxis();
}

public class ETCAxis
{
	public float speed;
	public float axisValue;
}
