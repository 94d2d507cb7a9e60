/*
 * Holds one polyline point with integer coordinates, a bulge value, a length label, angle data and
 * a list of attached symbols. Clone gives a separate copy with cloned symbols, while Move returns
 * a shifted vertex that shares its symbol list with the original.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;


namespace DrawShape
{
	public class Vertex: object
	{
		public int X;

		public int Y;

		public int Bulge;

		public TextLable length;

		public List<ShapeSymbol> JieTous;

		/// <summary>
		/// Counts only symbols whose Level is 1 by subtracting the others: with levels 1, 2, 1 the
		/// result is 3 - 1 = 2, and a null list yields 0.
		/// </summary>
		public int JieTousCount
		{
			get{
				List<ShapeSymbol> jieTous;
				jieTous = this.JieTous;
				if (jieTous == null)
					return 0;
				else
				{
					int num;
					num = jieTous.Count;
					for (int i = 0; i < jieTous.Count; i++)
					{
						if (jieTous[i].Level != 1)
						{
							num--;
						}
					}
					return num;
				}
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int angState;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int angle;

		public Vertex()
		{
			this.length = default(TextLable);
			this.JieTous = new List<ShapeSymbol>();
		}

		public Vertex(int x, int y, int b = 0, List<ShapeSymbol> t = null)
		{
			this.length = default(TextLable);
			this.JieTous = new List<ShapeSymbol>();
			this.X = x;
			this.Y = y;
			this.Bulge = b;
			// A supplied list is stored as is, not copied, so the caller and the vertex share it.
			if (t != null)
				this.JieTous = t;
		}
		
		public Vertex Clone()
		{
			Vertex vertex;
			vertex = new Vertex(this.X, this.Y, this.Bulge,null);
			// Each symbol is cloned, so changes to the copy's symbols do not reach this vertex;
			// JieTous must not be null here.
			vertex.JieTous = (from T in this.JieTous
			select T.Clone()).ToList();
			vertex.AngState = this.AngState;
			vertex.Angle = this.Angle;
			vertex.length = this.length;
			return vertex;
		}

		public int AngState
		{
			get
			{
				return this.angState;
			}
			set
			{
				this.angState = value;
			}
		}

		public int Angle
		{
			get
			{
				return this.angle;
			}
			set
			{
				this.angle = value;
			}
		}

		public Vertex Move(int x, int y)
		{
			Vertex vertex;
			vertex = new Vertex(this.X + x, this.Y + y);
			vertex.Bulge = this.Bulge;
			vertex.length = this.length;
			// The list is shared, so adding or removing symbols on the moved vertex also changes
			// this one.
			vertex.JieTous = this.JieTous;
			vertex.Angle = this.Angle;
			vertex.AngState = this.AngState;
			return vertex;
		}
	}
}
