// Stand-in for the Windows Runtime's Windows.Storage.Streams, which exists only on Windows,
// over System.IO streams.
using System;
using System.IO;
using System.Threading.Tasks;
using Windows.Storage.Streams;

namespace Windows.Storage.Streams
{
    public interface IInputStream
    {
    }

    public interface IRandomAccessStream : IDisposable
    {
        Task<bool> FlushAsync();
    }

    public static class RandomAccessStream
    {
        public static async Task<ulong> CopyAsync(IInputStream source, IRandomAccessStream destination)
        {
            // Accepts only this stub's own adapters. Any other stream fails the cast, while
            // Windows takes any implementation.
            Stream target = ((StreamAdapter)destination).Stream;
            long start = target.Position;
            await ((StreamAdapter)source).Stream.CopyToAsync(target);
            return (ulong)(target.Position - start);
        }
    }

    internal sealed class StreamAdapter : IInputStream, IRandomAccessStream
    {
        internal StreamAdapter(Stream stream)
        {
            Stream = stream;
        }

        internal Stream Stream { get; }

        public async Task<bool> FlushAsync()
        {
            await Stream.FlushAsync();
            return true;
        }

        public void Dispose()
        {
            Stream.Dispose();
        }
    }
}

namespace System.IO
{
    public static class WindowsRuntimeStreamExtensions
    {
        public static IInputStream AsInputStream(this Stream stream)
        {
            return new StreamAdapter(stream);
        }
    }
}
