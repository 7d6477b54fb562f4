/*
 * NUnit tests that add one string member named Name to a SerializationInfo, then check that Exists
 * and CanGetValue find it and report false for an absent name.
 */
using System;
using System.Runtime.Serialization;
using NUnit.Framework;

namespace Obtanix.Utility
{
    [TestFixture]
    class SerializationInfoExtensionsTest
    {
        [Test]
        public void TestExists()
        {
            const string existsValue = "testName";

            IFormatterConverter convert = new FormatterConverter();
            // TestClass only supplies the type the SerializationInfo describes; its property is
            // not read by these tests.
            SerializationInfo info = new SerializationInfo(typeof (TestClass), convert);
            info.AddValue("Name", existsValue);

            Assert.IsTrue(info.Exists("Name"), "Name was not found in SerializationInfo");
            Assert.IsFalse(info.Exists("Dummy"), "Dummy was found in SerializationInfo");
        }

        [Test]
        public void TestCanGetValue()
        {
            const string existsValue = "testName";
            var t = typeof (string);
            IFormatterConverter convert = new FormatterConverter();
            SerializationInfo info = new SerializationInfo(typeof (TestClass), convert);
            info.AddValue("Name", existsValue);

            // The stored value is a string and the requested type is string, so the exact-type
            // branch of CanGetValue returns true.
            Assert.IsTrue(info.CanGetValue("Name", t), "Name was not found in SerializationInfo");
            Assert.IsFalse(info.CanGetValue("Dummy", t), "Dummy was found in SerializationInfo");
        }

        [Serializable]
        private class TestClass
        {
            public string Name { get; set; }
        }
    }
}
