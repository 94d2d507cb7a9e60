// The pit slope setting's choices (EFaBan.PD_JK, 坡度▼): automatic, or the slopes the setter falls back to.
using System.Collections;
using System.ComponentModel;

namespace CADDraw.Attributes
{
    public class jdItem : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection((ICollection)new string[] { "{自动}", "{45.0,60.0,90.0,45,50}" });
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return false;
        }
    }
}
