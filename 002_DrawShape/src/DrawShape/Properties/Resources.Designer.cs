using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;

namespace DrawShape.Properties
{
	[DebuggerNonUserCode]
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
	internal class Resources
	{
		private static ResourceManager resourceMan;

		private static CultureInfo resourceCulture;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal Resources()
		{
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get{
				if (Resources.resourceMan == null)
				{
					ResourceManager resourceManager;
					resourceManager = new ResourceManager("DrawShape.Properties.Resources", typeof(Resources).Assembly);
					Resources.resourceMan = resourceManager;
				}
				return Resources.resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get{
				return Resources.resourceCulture;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set{
				Resources.resourceCulture = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		internal static Bitmap LoadBitmap01()
		{
			object @object;
			@object = Resources.ResourceManager.GetObject("_1", Resources.resourceCulture);
			return (Bitmap)@object;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		internal static Bitmap LoadBitmap02()
		{
			object @object;
			@object = Resources.ResourceManager.GetObject("_10", Resources.resourceCulture);
			return (Bitmap)@object;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		internal static Bitmap LoadBitmap03()
		{
			object @object;
			@object = Resources.ResourceManager.GetObject("_11", Resources.resourceCulture);
			return (Bitmap)@object;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		internal static Bitmap LoadBitmap04()
		{
			object @object;
			@object = Resources.ResourceManager.GetObject("_12", Resources.resourceCulture);
			return (Bitmap)@object;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		internal static Bitmap LoadBitmap05()
		{
			object @object;
			@object = Resources.ResourceManager.GetObject("_13", Resources.resourceCulture);
			return (Bitmap)@object;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		internal static Bitmap LoadBitmap06()
		{
			object @object;
			@object = Resources.ResourceManager.GetObject("_14", Resources.resourceCulture);
			return (Bitmap)@object;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		internal static Bitmap LoadBitmap07()
		{
			object @object;
			@object = Resources.ResourceManager.GetObject("_15", Resources.resourceCulture);
			return (Bitmap)@object;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		internal static Bitmap LoadBitmap08()
		{
			object @object;
			@object = Resources.ResourceManager.GetObject("_16", Resources.resourceCulture);
			return (Bitmap)@object;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		internal static Bitmap LoadBitmap09()
		{
			object @object;
			@object = Resources.ResourceManager.GetObject("_17", Resources.resourceCulture);
			return (Bitmap)@object;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		internal static Bitmap LoadBitmap10()
		{
			object @object;
			@object = Resources.ResourceManager.GetObject("_18", Resources.resourceCulture);
			return (Bitmap)@object;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		internal static Bitmap LoadBitmap11()
		{
			object @object;
			@object = Resources.ResourceManager.GetObject("_19", Resources.resourceCulture);
			return (Bitmap)@object;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		internal static Bitmap LoadBitmap12()
		{
			object @object;
			@object = Resources.ResourceManager.GetObject("_20", Resources.resourceCulture);
			return (Bitmap)@object;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		internal static Bitmap LoadBitmap13()
		{
			object @object;
			@object = Resources.ResourceManager.GetObject("_21", Resources.resourceCulture);
			return (Bitmap)@object;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		internal static Bitmap LoadBitmap14()
		{
			object @object;
			@object = Resources.ResourceManager.GetObject("_22", Resources.resourceCulture);
			return (Bitmap)@object;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		internal static Bitmap LoadBitmap15()
		{
			object @object;
			@object = Resources.ResourceManager.GetObject("_23", Resources.resourceCulture);
			return (Bitmap)@object;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		internal static Bitmap LoadBitmap16()
		{
			object @object;
			@object = Resources.ResourceManager.GetObject("_24", Resources.resourceCulture);
			return (Bitmap)@object;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		internal static Bitmap LoadBitmap17()
		{
			object @object;
			@object = Resources.ResourceManager.GetObject("_25", Resources.resourceCulture);
			return (Bitmap)@object;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		internal static Bitmap LoadBitmap18()
		{
			object @object;
			@object = Resources.ResourceManager.GetObject("_26", Resources.resourceCulture);
			return (Bitmap)@object;
		}

		internal static Bitmap 到简图库
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get{
				object @object;
				@object = Resources.ResourceManager.GetObject("到简图库", Resources.resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap 尺寸标注
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get{
				object @object;
				@object = Resources.ResourceManager.GetObject("尺寸标注", Resources.resourceCulture);
				return (Bitmap)@object;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		internal static Bitmap LoadBitmap19()
		{
			object @object;
			@object = Resources.ResourceManager.GetObject("_27", Resources.resourceCulture);
			return (Bitmap)@object;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		internal static Bitmap LoadBitmap20()
		{
			object @object;
			@object = Resources.ResourceManager.GetObject("_3", Resources.resourceCulture);
			return (Bitmap)@object;
		}
	}
}
