// Stand-in for Easy Touch Controls' ETCInput, the on-screen joystick (a device): the host sets each axis.
using System.Collections.Generic;

public static class ETCInput
{
    public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

    public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var value) ? value : 0f;
}
