// Stand-in for Unity's UI package (UnityEngine.UI): the widgets hold their values and draw nothing.
namespace UnityEngine.UI
{
    public class Slider : Behaviour
    {
        public float value;
    }

    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour { }
}
