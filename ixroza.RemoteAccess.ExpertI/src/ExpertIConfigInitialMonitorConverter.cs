/*
 * Offers the current initial monitor specifications as drop-down standard values for a property
 * named InitialMonitor, and defers to StringConverter for any other property. The list is rebuilt
 * on each call from ExpertIConfigConstants.ValidInitialMonitorSpecifications, so it follows the
 * attached screens.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace ixroza.RemoteAccess.ExpertI
{
   internal class ExpertIConfigInitialMonitorConverter : StringConverter
   {
      public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
      {
         if (context.PropertyDescriptor.Name == "InitialMonitor")
         {
            return new StandardValuesCollection(((IEnumerable<string>)ExpertIConfigConstants.ValidInitialMonitorSpecifications).ToList());
         }
         return base.GetStandardValues(context);
      }

      public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
      {
         if (context.PropertyDescriptor != null && context.PropertyDescriptor.Name == "InitialMonitor")
         {
            return true;
         }
         return base.GetStandardValuesSupported(context);
      }
   }
}
