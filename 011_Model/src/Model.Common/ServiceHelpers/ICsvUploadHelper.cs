/*
 * Contract to import a stream into a list of T; hasHeaderRecord defaults to true.
 */
using System.Collections.Generic;
using System.IO;

namespace CalmeMex.Model.Common.ServiceHelpers
{
    public interface ICsvUploadHelper
    {
        List<T> Import<T>(Stream stream, bool hasHeaderRecord = true);
    }
}
