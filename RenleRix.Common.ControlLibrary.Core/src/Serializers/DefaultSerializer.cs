/*
 * Implements ICustomSerializer with a class whose Serialize and Deserialize methods each take a
 * Stream and return nothing, so callers pass in the stream to write to or read from.
 */
namespace RenleRix.Common.ControlLibrary.Core.Serializers
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Design.Serialization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading.Tasks;

    public class DefaultSerializer : ICustomSerializer
    {
        public void Serialize(Stream stream)
        {
            throw new NotImplementedException();
        }

        public void Deserialize(Stream stream)
        {
            throw new NotImplementedException();
        }
    }
}
