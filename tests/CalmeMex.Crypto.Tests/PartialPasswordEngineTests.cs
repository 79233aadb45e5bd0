using System.Collections.Generic;
using NUnit.Framework;

namespace CalmeMex.Crypto.Tests
{
    public class PartialPasswordEngineTests
    {
        [Test]
        public void ThreeCharactersOfThePasswordOpenItAndAWrongOneDoesNot()
        {
            for (int i = 0; i < 200; i++)
            {
                var stored = new PartialPasswordEngine("Tr0ub4dor&3").ModifiedYValuesVector.ToArray();
                var engine = new PartialPasswordEngine(stored);

                Assert.IsTrue(engine.TestChars(new List<int> { 2, 5, 9 }, new List<char> { 'r', 'b', 'r' }), "attempt " + i);
                Assert.IsFalse(engine.TestChars(new List<int> { 2, 5, 9 }, new List<char> { 'r', 'b', 'x' }), "attempt " + i);
            }
        }
    }
}
