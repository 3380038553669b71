/*
 * Extension helpers for WPF Int32Rect treat a rect with negative width or height as invalid and
 * use Invalid as a sentinel for "no rect". They cover edge accessors, containment, growing a rect
 * to take in points, range and rect intersection, subtracting rects into pieces, bounding boxes
 * and clamping one rect inside another. Union is built on ApplyPointToRect, and Exclude is built
 * on Intersect. Most methods return Invalid or an empty list for invalid input instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
namespace TordaNex.Utilities.Common.Geometry
{
  using Math = System.Math;
	public static class XInt32Rect {
		/// <summary>
		/// All four fields are Int32.MinValue, so IsInvalid holds for it. AsRect and
		/// ApplyPointToRect compare against this exact value, not just against IsInvalid.
		/// </summary>
		public static readonly Int32Rect Invalid = new Int32Rect(Int32.MinValue, Int32.MinValue, Int32.MinValue, Int32.MinValue);

		public static bool IsInvalid(this Int32Rect me) {
			return me.Width < 0 || me.Height < 0;
		}
		public static bool IsNotEmpty(this Int32Rect me) {
			return me.Width > 0 && me.Height > 0;
		}
		/// <summary>
		/// The comparison is strict despite the name: a 10x10 rect with s = 10 returns false.
		/// </summary>
		public static bool LargerThanOrEqualTo(this Int32Rect me, int s) {
			return me.Width > s && me.Height > s;
		}
		public static bool LargerThanOrEqualTo(this Int32Rect me, int w, int h) {
			return me.Width > w && me.Height > h;
		}

		public static Rect AsRect(this Int32Rect me) {
			return me == Invalid ? Rect.Empty : new Rect(me.X, me.Y, me.Width, me.Height);
		}
		public static int Left(this Int32Rect me) { return me.X; }
		public static int Top(this Int32Rect me) { return me.Y; }
		public static int Right(this Int32Rect me) { return me.X + me.Width; }
		public static int Bottom(this Int32Rect me) { return me.Y + me.Height; }
		/// <summary>
		/// This is a half-open test where X is inside and X+Width is not. For X=2 and Width=3, x=4
		/// is inside and x=5 is not, and a zero-width rect contains no point.
		/// </summary>
		public static bool Contains(this Int32Rect me, int x, int y) {
			if(me.IsInvalid()) {
				return false;
			}
			x -= me.X;
			y -= me.Y;
			return 0 <= x && x < me.Width && 0 <= y && y < me.Height;
		}
		/// <summary>
		/// Checks the top-left corner and the last inside corner. When other has zero width or
		/// height, the corner on its existing edge is checked instead, and a zero-by-zero other
		/// only needs its location inside me.
		/// </summary>
		public static bool Contains(this Int32Rect me, Int32Rect other) {
			if(other.IsInvalid()) {
				return false;
			}
			else if(!Contains(me, other.Left(), other.Top())) {
				return false;
			}
			else if(other.Width > 0) {
				if(other.Height > 0) {
					return Contains(me, other.Right()-1, other.Bottom()-1);
				}
				else {
					return Contains(me, other.Right()-1, other.Top());
				}
			}
			else {
				if(other.Height > 0) {
					return Contains(me, other.Left(), other.Bottom()-1);
				}
				else {
					return true;
				}
			}
		}

		/// <summary>
		/// Grows rect in place so that (x,y) lies inside or on its far edge. Invalid becomes a
		/// zero-size rect at the point, and other invalid rects are left unchanged. With rect
		/// (5,5,2,2), x=3 gives offset 2, so X=3 and Width=4, while x=10 gives offset -5, so Width
		/// becomes 5.
		/// </summary>
		public static void ApplyPointToRect(ref Int32Rect rect, int x, int y) {
			if(rect == Invalid) {
				rect = new Int32Rect(x, y, 0, 0);
				return;
			}
			if(rect.IsInvalid()) {
				return;
			}
			int offset = rect.X - x;
			if(offset > 0) {
				rect.X = x;
				rect.Width += offset;
			}
			else if(-offset > rect.Width) {
				rect.Width = -offset;
			}
			offset = rect.Y - y;
			if(offset > 0) {
				rect.Y = y;
				rect.Height += offset;
			}
			else if(-offset > rect.Height) {
				rect.Height = -offset;
			}
		}
		/// <summary>
		/// Applies rect2's top-left and its exclusive bottom-right corner, so the result's Right
		/// and Bottom reach those of rect2. If rect1 is Invalid, the result starts at rect2's
		/// location.
		/// </summary>
		public static Int32Rect Union(this Int32Rect rect1, Int32Rect rect2) {
			Int32Rect unionRect = rect1;
			ApplyPointToRect(ref unionRect, rect2.X, rect2.Y);
			ApplyPointToRect(ref unionRect, rect2.Right(), rect2.Bottom());
			return unionRect;
		}
		/// <summary>
		/// Ranges that touch end to start are merged into one; otherwise the overlap is returned.
		/// </summary>
		public static bool IntersectOrIsNeighboredRange(int x1, int l1, int x2, int l2, out int x, out int l) {
			if(x1+l1 == x2) {
				x = x1;
				l = l1+l2;
				return true;
			}
			else if(x2+l2 == x1) {
				x = x2;
				l = l1+l2;
				return true;
			} else {
				return IntersectRange(x1, l1, x2, l2, out x, out l);
			}
		}
		/// <summary>
		/// Touching ranges still count as intersecting, with length 0: x1=0, l1=5, x2=5, l2=3 gives
		/// x=5, l=0. Only a gap returns false.
		/// </summary>
		public static bool IntersectRange(int x1, int l1, int x2, int l2, out int x, out int l) {
			if(x1 > x2+l2 || x2 > x1+l1) {
				x = l = 0;
				return false;
			}
			if(x1 < x2) {
				l = Math.Min(x1+l1 - x2, l2);
				x = x2;
			}
			else {
				l = Math.Min(x2+l2 - x1, l1);
				x = x1;
			}
			return true;
		}
		/** returns Invalid if there is no intersection! */
		public static Int32Rect Intersect(this Int32Rect rect1, int width, int height) {
			if(rect1.IsInvalid()) {
				return Invalid;
			}
			int x, y, w, h;
			// Clips against the area (0,0,width,height), and unlike the two-rect overload it keeps
			// a zero-length overlap.
			if(!IntersectRange(rect1.X, rect1.Width, 0, width, out x, out w) || !IntersectRange(rect1.Y, rect1.Height, 0, height, out y, out h)) {
				return Invalid;
			}
			return new Int32Rect(x, y, w, h);
		}
		/** returns Invalid if there is no intersection! */
		public static Int32Rect Intersect(this Int32Rect rect1, Int32Rect rect2) {
			if(rect1.IsInvalid() || rect2.IsInvalid()) {
				return Invalid;
			}
			int x, y, w, h;
			// Rects that only share an edge give w or h of 0 and count as no intersection, so
			// Exclude only sees real overlaps.
			if(!IntersectRange(rect1.X, rect1.Width, rect2.X, rect2.Width, out x, out w)
					|| !IntersectRange(rect1.Y, rect1.Height, rect2.Y, rect2.Height, out y, out h)
					|| w == 0 || h == 0) {
				return Invalid;
			}
			return new Int32Rect(x, y, w, h);
		}
		public static List<Int32Rect> Exclude(this Int32Rect rect1, Int32Rect rect2) {
			if(rect1.IsInvalid() || rect2.IsInvalid()) {
				return new List<Int32Rect>();
			}
			List<Int32Rect> rectangles = new List<Int32Rect>(4);
			Int32Rect intersect = rect1.Intersect(rect2);
			if(intersect.IsInvalid()) {
				rectangles.Add(rect1);
				return rectangles;
			}
			// The left and right strips span rect1's full height, while the top and bottom strips
			// span only the intersection's width, so the pieces never overlap. For example,
			// (0,0,10,10) minus (3,3,4,4) gives (0,0,3,10), (7,0,3,10), (3,0,4,3) and (3,7,4,3).
			rectangles.Add(new Int32Rect(rect1.X, rect1.Y, intersect.X - rect1.X, rect1.Height));
			int right = intersect.X + intersect.Width;
			rectangles.Add(new Int32Rect(right, rect1.Y, rect1.X + rect1.Width - right, rect1.Height));
			rectangles.Add(new Int32Rect(intersect.X, rect1.Y, intersect.Width, intersect.Y - rect1.Y));
			int bottom = intersect.Y + intersect.Height;
			rectangles.Add(new Int32Rect(intersect.X, bottom, intersect.Width, rect1.Y + rect1.Height - bottom));
			// Walks backwards so that RemoveAt does not shift unvisited entries. Empty strips
			// appear where the intersection touches a side of rect1.
			for(int i = rectangles.Count - 1; i >= 0; i--) {
				if(rectangles[i].Width == 0 || rectangles[i].Height == 0) {
					rectangles.RemoveAt(i);
				}
			}
			return rectangles;
		}
		/// <summary>
		/// Subtracts each valid excluded rect from every remaining piece in turn, so pieces can
		/// split again each round. The loop stops early once nothing is left.
		/// </summary>
		public static List<Int32Rect> Exclude(this Int32Rect rect, IEnumerable<Int32Rect> excludedRects) {
			if(rect.IsInvalid()) {
				return new List<Int32Rect>();
			}
			List<Int32Rect> remRects = new List<Int32Rect> { rect };
			foreach(Int32Rect exRect in excludedRects) {
				if(!exRect.IsInvalid()) {
					List<Int32Rect> newRects = new List<Int32Rect>();
					foreach(Int32Rect remRect in remRects) {
						newRects.AddRange(remRect.Exclude(exRect));
					}
					remRects = newRects;
					if(remRects.Count == 0) {
						break;
					}
				}
			}
			return remRects;
		}
		public static List<Int32Rect> Exclude(this Int32Rect rect, IEnumerable<Int32Rect?> excludedRects) {
			if(rect.IsInvalid()) {
				return new List<Int32Rect>();
			}
			List<Int32Rect> remRects = new List<Int32Rect> { rect };
			foreach(Int32Rect? exRect in excludedRects) {
				if(exRect.HasValue && !exRect.Value.IsInvalid()) {
					List<Int32Rect> newRects = new List<Int32Rect>();
					foreach(Int32Rect remRect in remRects) {
						newRects.AddRange(remRect.Exclude(exRect.Value));
					}
					remRects = newRects;
					if(remRects.Count == 0) {
						break;
					}
				}
			}
			return remRects;
		}

		public static Int32Rect New(Point location, Size size) {
			// The casts truncate toward zero, so 1.7 becomes 1 and -1.7 becomes -1.
			return new Int32Rect((int) location.X, (int) location.Y, (int) size.Width, (int) size.Height);
		}
		public static Int32Rect New(Rect rect) {
			// Rect.Empty maps back to Invalid, the reverse of AsRect.
			return rect == Rect.Empty ? Invalid : new Int32Rect((int) rect.X, (int) rect.Y, (int) rect.Width, (int) rect.Height);
		}
		public static Int32Rect GetBoundingBox(this IEnumerable<Int32Rect> rects) {
			int minX = Int32.MaxValue;
			int minY = Int32.MaxValue;
			int maxX = Int32.MinValue;
			int maxY = Int32.MinValue;
			// The sequence is materialized once for both the count and the loop. An empty input or
			// any invalid rect yields Invalid.
			IList<Int32Rect> rectsAsList = rects.ToList();
			if(rectsAsList.Count == 0) {
				return Invalid;
			}
			foreach(Int32Rect rect in rectsAsList) {
				if(rect.IsInvalid()) {
					return Invalid;
				}
				minX = Math.Min(minX, rect.X);
				minY = Math.Min(minY, rect.Y);
				maxX = Math.Max(maxX, rect.X + rect.Width);
				maxY = Math.Max(maxY, rect.Y + rect.Height);
			}
			return new Int32Rect(minX, minY, maxX - minX, maxY - minY);
		}
		/// <summary>
		/// First shifts r left or up until its far edges stay within o, then moves it right or down
		/// onto o's near edges, and last trims any excess size. For example, (0,0,15,5) in
		/// (0,0,10,10) first moves to X=-5, then back to X=0, and then Width is cut to 10.
		/// </summary>
		public static Int32Rect FitIn(this Int32Rect r, Int32Rect o) {
			if(r.IsInvalid() || o.IsInvalid()) {
				return Invalid;
			}
			int offset = r.Right() - o.Right();
			if(offset > 0) {
				r.X -= offset;
			}
			offset = r.Bottom() - o.Bottom();
			if(offset > 0) {
				r.Y -= offset;
			}
			if(r.X < o.X) {
				r.X = o.X;
			}
			if(r.Y < o.Y) {
				r.Y = o.Y;
			}
			offset = r.Right() - o.Right();
			if(offset > 0) {
				r.Width -= offset;
			}
			offset = r.Bottom() - o.Bottom();
			if(offset > 0) {
				r.Height -= offset;
			}
			return r;
		}
	}
}
