/*
 * Holds a colour as hue, saturation and luminosity, each a float from 0 to 1, with alpha kept as
 * 0–255. The constructor converts from RGB, and ToColor clamps the values and converts back.
 */
using System;
using System.Drawing;

namespace Devart.Shell.Utils {
  public struct HslColor {
    private float hue;
    private float saturation;
    private float luminosity;
    private int alpha;

    public HslColor(Color color) {
      float h, s, l;

      float r = (float)color.R / 255.0f;
      float g = (float)color.G / 255.0f;
      float b = (float)color.B / 255.0f;

      float v, m;
      float r2, g2, b2;

      h = 0; // default to black
      s = 0;
      l = 0;
      v = Math.Max(r, g);
      v = Math.Max(v, b);
      m = Math.Min(r, g);
      m = Math.Min(m, b);
      // Luminosity is the midpoint of the largest and smallest channel; when they are equal the
      // colour is a grey with hue and saturation 0.
      l = (float)((m + v) / 2.0f);
      if(v == m) {
        h = 0;
        s = 0;
      } else {
        //sat
        if(l <= 0.5f) {
          s = (float)((v - m) / (v + m));
        } else {
          s = (float)((v - m) / (2.0f - v - m));
        }

        //hue
        float dif = (float)(v - m);
        r2 = (float)(((v - r) / 6.0f + dif / 2.0f) / dif);
        g2 = (float)(((v - g) / 6.0f + dif / 2.0f) / dif);
        b2 = (float)(((v - b) / 6.0f + dif / 2.0f) / dif);
        // Pure red (255,0,0) gives v=1, m=0, r2=0.5 and g2=b2≈0.667, so h = b2 − g2 = 0; pure
        // green takes the next branch and gives 1/3.
        if(r == v) {
          h = b2 - g2;
        } else if(g == v) {
          h = (float)((1.0f / 3.0f) + r2 - b2);
        } else {
          h = (float)((2.0f / 3.0f) + g2 - r2);
        }

        // Wraps a hue that falls outside the range back into 0..1.
        if(h < 0) {
          h += 1.0f;
        } else if(h > 1) {
          h -= 1.0f;
        }
      }
      hue = h;
      saturation = s;
      luminosity = l;
      alpha = color.A;
    }

    public float Hue {
      get {
        return hue;
      }
      set {
        hue = value;
      }
    }

    public float Saturation {
      get {
        return saturation;
      }
      set {
        saturation = value;
      }
    }

    public float Luminosity {
      get {
        return luminosity;
      }
      set {
        luminosity = value;
      }
    }

    public int Alpha {
      get {
        return alpha;
      }
      set {
        alpha = value;
      }
    }

    /// <summary>
    /// The clamping writes the values back into the fields, so reading Saturation or Luminosity
    /// afterwards returns the clamped values. Hue is only capped at 1; a negative hue is wrapped by
    /// HueToRGB.
    /// </summary>
    public Color ToColor() {
      // Clamp H between 0.0 and 1.0
      if (hue > 1.0f)
        hue = 1.0f;

      // Clamp S between 0.0 and 1.0
      if (saturation > 1.0f)
        saturation = 1.0f;
      else if (saturation < 0.0f)
        saturation = 0.0f;
      // Clamp L between 0.0 and 1.0
      if (luminosity > 1.0f)
        luminosity = 1.0f; 
      else if (luminosity < 0.0f)
        luminosity = 0.0f;

      float r, g, b;

      if(saturation == 0f) {
        r = g = b = luminosity; 
      }
      else {
        // Calculate Q
        float q;
        if(luminosity < 0.5f)
          q = luminosity * (1.0f + saturation);
        else
          q = (luminosity + saturation) - (luminosity * saturation);

        // Calculate P
        float p = (2.0f * luminosity) - q;

        // Calculate R, G, B
        r = (float)HueToRGB(p, q, hue + (1.0f / 3.0f));
        g = (float)HueToRGB(p, q, hue);
        b = (float)HueToRGB(p, q, hue - (1.0f / 3.0f));
      }

      // Channels are truncated, not rounded. Red (h=0, s=1, l=0.5) gives q=1 and p=0, so
      // R=HueToRGB(0,1,1/3)=1, G=0 and B=0, which is (255,0,0).
      return Color.FromArgb(alpha, (int)(r * 255f), (int)(g * 255f),(int)(b*255f));
    }

    /// <summary>
    /// Adds or subtracts 1 once to bring vH into range, then interpolates between v1 and v2 in four
    /// sections of the hue circle.
    /// </summary>
    private float HueToRGB(float v1, float v2, float vH) {
      // out of range h-s-l value?
      if (vH < 0.0f)
        vH += 1.0f;
      if (vH > 1.0f)
        vH -= 1.0f;
      // not in interval?
      if ((6.0f * vH) < 1.0f)
        return (v1 + (v2 - v1) * 6.0f * vH);

      if ((2.0f * vH) < 1.0f)
        return v2;

      if ((3.0f * vH) < 2.0f)
        return (v1 + (v2 - v1) * ((2.0f / 3.0f) - vH) * 6.0f);

      return v1;
    }
  }
}
