/*
 * A named List type for ConditionalEventTrigger items that adds no members of its own.
 */
using System.Collections.Generic;

namespace siemens.zallabex.ui.wpf
{
   public class ConditionalEventTriggerCollection : List<ConditionalEventTrigger>
    {

    }
}
