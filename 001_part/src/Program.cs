/*
 * Sums 0 through 4999 on one thread while filling a queue, then three parallel workers drain that
 * queue and combine their partial sums, so both printed totals should match.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

internal class ConcurrentCollection
{
    static void Main()
    {
        var queue = new ConcurrentQueue<int>();

        int sum = 0;

        for (int i = 0; i < 5000; i++)
        {
            // The final total is 4999 × 5000 / 2 = 12,497,500, which fits in an int.
            sum += i;
            queue.Enqueue(i);
        }

        Console.WriteLine("Single Thread Sum = {0}", sum);

        int MultiThreadSum = 0;

        Action action = () =>
        {
            int localsum = 0;
            int localValue;

            while (queue.TryDequeue(out localValue)) localsum += localValue;

            // Each worker adds its partial total once; the atomic add keeps concurrent updates
            // from being lost.
            Interlocked.Add(ref MultiThreadSum, localsum);
        };
        Parallel.Invoke(action, action, action);

        Console.WriteLine("MultiThreaded  Sum = {0}", MultiThreadSum);
        Console.ReadLine();
    }
}
