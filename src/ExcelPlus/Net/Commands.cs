/*
 * A list of CommandBase items that adds no members of its own.
 */
using System.Collections.Generic;

namespace ExcelPlus.Net
{
    class Commands : List<CommandBase>
    {
    }
}
