// Stand-in for the HSBColor helper: hue, saturation, brightness and alpha in 0..1, to and from Color.
using System;
using UnityEngine;

public struct HSBColor
{
	public float h, s, b, a;

	public HSBColor(float h, float s, float b, float a)
	{
		this.h = h;
		this.s = s;
		this.b = b;
		this.a = a;
	}

	public HSBColor(Color col)
	{
		float max = Math.Max(col.r, Math.Max(col.g, col.b));
		float min = Math.Min(col.r, Math.Min(col.g, col.b));
		float d = max - min;
		h = 0f;
		if (d > 0f)
		{
			if (max == col.r)
				h = (col.g - col.b) / d / 6f;
			else if (max == col.g)
				h = ((col.b - col.r) / d + 2f) / 6f;
			else
				h = ((col.r - col.g) / d + 4f) / 6f;
			if (h < 0f)
				h += 1f;
		}
		s = max > 0f ? d / max : 0f;
		b = max;
		a = col.a;
	}

	public Color ToColor()
	{
		float hue = (h % 1f + 1f) % 1f * 6f;
		int sector = (int)Math.Floor(hue) % 6;
		float f = hue - (float)Math.Floor(hue);
		float p = b * (1f - s), q = b * (1f - s * f), t = b * (1f - s * (1f - f));
		switch (sector)
		{
			case 0: return new Color(b, t, p, a);
			case 1: return new Color(q, b, p, a);
			case 2: return new Color(p, b, t, a);
			case 3: return new Color(p, q, b, a);
			case 4: return new Color(t, p, b, a);
			default: return new Color(b, p, q, a);
		}
	}
}
