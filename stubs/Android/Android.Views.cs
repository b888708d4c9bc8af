// Stands in for Mono.Android (Android.Views, Android.Widget, Android.Graphics, Android.Resource), which no registry here serves.
using System;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;

namespace Android
{
    public class Resource
    {
        public class Id
        {
            public const int Home = 16908332;
        }
    }
}

namespace Android.Views
{
    public interface IMenuItem
    {
        int ItemId { get; }
    }

    public enum MeasureSpecMode
    {
        Unspecified = 0,
        Exactly = 1 << 30,
        AtMost = 2 << 30
    }

    public class View
    {
        public class MeasureSpec
        {
            public static int MakeMeasureSpec(int size, MeasureSpecMode mode)
            {
                return (size & 0x3FFFFFFF) | (int)mode;
            }
        }

        public View(Context context)
        {
        }

        public int MeasuredHeight { get; private set; }

        public void Measure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // The height spec is ignored in this stub, so an AtMost or Exactly height does not
            // limit the result as it does on Android.
            MeasuredHeight = OnMeasureHeight(widthMeasureSpec);
        }

        protected virtual int OnMeasureHeight(int widthMeasureSpec)
        {
            return 0;
        }
    }
}

namespace Android.Widget
{
    public class TextView : View
    {
        public enum BufferType
        {
            Normal = 0
        }

        private float m_textSize = 14;

        public TextView(Context context) : base(context)
        {
        }

        public string Text { get; set; }
        public Typeface Typeface { get; set; }
        public PaintFlags PaintFlags { get; set; }

        public void SetText(string text, BufferType type)
        {
            Text = text;
        }

        public void SetTextSize(ComplexUnitType unit, float size)
        {
            // The unit is ignored and the size is kept as given in this stub; Android converts the
            // size to pixels according to the unit.
            m_textSize = size;
        }

        /// <summary>Wraps the text at the width allowed, taking a character as half the text size wide and a line as 1.2 times it high.</summary>
        protected override int OnMeasureHeight(int widthMeasureSpec)
        {
            int width = widthMeasureSpec & 0x3FFFFFFF;
            double perLine = (widthMeasureSpec & ~0x3FFFFFFF) == 0 || width == 0 ? double.MaxValue : Math.Max(1, Math.Floor(width / (m_textSize * 0.5)));
            int lines = 0;
            foreach (string paragraph in (Text ?? "").Split('\n'))
            {
                lines += Math.Max(1, (int)Math.Ceiling(paragraph.Length / perLine));
            }
            return (int)Math.Ceiling(lines * m_textSize * 1.2);
        }
    }
}

namespace Android.Graphics
{
    public class Typeface
    {
        private Typeface(string familyName, TypefaceStyle style)
        {
            FamilyName = familyName;
            Style = style;
        }

        public string FamilyName { get; }
        public TypefaceStyle Style { get; }

        public static Typeface Default { get; } = new Typeface("sans-serif", TypefaceStyle.Normal);

        public static Typeface Create(string familyName, TypefaceStyle style)
        {
            return new Typeface(familyName, style);
        }
    }

    public enum TypefaceStyle
    {
        Normal = 0
    }

    [Flags]
    public enum PaintFlags
    {
        UnderlineText = 8
    }
}
