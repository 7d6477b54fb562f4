/*
 * NUnit tests for PriorityQueue<string>, each run against a fresh queue that SetUp creates. They
 * expect Count to follow every Enqueue, Dequeue and Remove, and a smaller priority number to come
 * out first. Equal priorities should come out in insertion order, and Dequeue on an empty queue
 * should throw InvalidOperationException. The growing test inserts items out of order to check
 * that ordering holds as the queue fills to sixteen entries.
 */
using System;
using NUnit.Framework;

namespace Obtanix.Utility
{
    [TestFixture]
    public sealed class PriorityQueueTester
    {
        private PriorityQueue<string> pq;

        public PriorityQueueTester()
        {
        }

        [SetUp]
        public void SetUp()
        {
            // A new queue per test keeps counts and ordering from leaking between tests.
            pq = new PriorityQueue<string>();
        }

        [TearDown]
        public void TearDown()
        {
        }

        [Test]
        public void TestEnqueueing()
        {

            pq.Enqueue("item one", 1000);
            Assert.AreEqual(1, pq.Count, "Enqueuing first item should set count to 1");
            pq.Enqueue("item two", 1000);
            Assert.AreEqual(2, pq.Count, "Enqueuing second item should set count to 2");
        }

        [Test]
        public void TestDequeueing()
        {
            string high = "high priority item";
            string med = "medium priority item";
            string low = "low priority item";

            pq.Enqueue(low, 500);
            // Priority 100 is the smallest number, so this item is expected first even though it
            // was enqueued second.
            pq.Enqueue(high, 100);
            pq.Enqueue(med, 200);

            // returns highest priority
            string itemDequeued = pq.Dequeue();
            Assert.AreEqual(2, pq.Count,
                "Dequeuing item should set count to 2");
            Assert.AreEqual(high, itemDequeued,
                "Dequeuing should retrieve highest priority item");

            itemDequeued = pq.Dequeue();
            Assert.AreEqual(1, pq.Count,
                "Dequeuing item should set count to 1");
            Assert.AreEqual(med, itemDequeued,
                "Dequeuing should retrieve medium priority item");

            itemDequeued = pq.Dequeue();
            Assert.AreEqual(0, pq.Count,
                "Dequeuing final item should set count to 0");
            Assert.AreEqual(low, itemDequeued,
                "Dequeuing should retrieve next item");
        }

        [Test]
        public void TestDequeueingEqualPriority()
        {
            const int fill = 25;
            string[] itemsEnqueued = new string[fill];
            for (int i = 0; i < itemsEnqueued.Length; i++)
            {
                itemsEnqueued[i] = string.Format("item{0}", i);
                // All 25 items share priority 500, so only insertion order can decide which one
                // comes out first.
                pq.Enqueue(itemsEnqueued[i], 500);
            }

            for (int i = 0; i < itemsEnqueued.Length; i++)
            {
                Assert.AreEqual(string.Format("item{0}", i), pq.Dequeue(),
                    "Equal priority items should dequeue in same order they are enqueued");
            }
        }

        [Test]
        public void TestDequeueWithEmptyQueue()
        {
            Assert.Throws<InvalidOperationException>(() => pq.Dequeue());
        }

        [Test]
        public void TestGrowingQueue()
        {
            // Enqueues even priorities from 28 down to 0, so each new item belongs ahead of
            // everything already queued.
            for (int i = 14; i >= 0; i--)
            {
                pq.Enqueue("item" + (2 * i).ToString(), 2 * i);
            }
            Assert.AreEqual(15, pq.Count,
                "Enqueued 15 items, so there should be 15 there");
            // Priority 15 falls between 14 and 16, so this item must surface after item14 and
            // before item16.
            pq.Enqueue("item15", 15);
            Assert.AreEqual(16, pq.Count,
                "Enqueued another, so there should be 16 there");

            // The first eight dequeues should yield priorities 0, 2, and so on up to 14.
            for (int i = 0; i < 8; i++)
            {
                String item = pq.Dequeue();
                String item2 = "item" + (2 * i).ToString();
                Assert.AreEqual(item2, item, "Dequeueing problem");
            }

            String itemDq = pq.Dequeue();
            Assert.AreEqual("item15", itemDq, "Dequeueing problem");

            // The remaining items have priorities 16 through 28, named item16 to item28.
            for (int i = 8; i <= 14; i++)
            {
                String item = pq.Dequeue();
                String item2 = "item" + (2 * i).ToString();
                Assert.AreEqual(item2, item, "Dequeing problem");
            }
        }

        [Test]
        public void TestRemove()
        {
            String high = "high";
            String med = "medium";
            String low = "low";

            pq.Enqueue(low, 500);
            pq.Enqueue(high, 100);
            pq.Enqueue(med, 200);
            Assert.AreEqual(3, pq.Count, "Count != 3");

            // Removing the middle item must leave the other two in their priority order.
            pq.Remove(med);
            Assert.AreEqual(2, pq.Count, "Count != 2");

            //returns highest priority
            String dq = pq.Dequeue();
            Assert.AreEqual(1, pq.Count, "Count != 1");
            Assert.AreEqual(high, dq, "Dequeue did not return " + high);

            dq = pq.Dequeue();
            Assert.AreEqual(0, pq.Count, "Count != 0");
            Assert.AreEqual(low, dq, "Dequeue did not return " + low);
        }

    }
}
