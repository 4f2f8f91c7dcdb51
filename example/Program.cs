// Uses the library as a caller would, against the service that the proxy setting points at.
// dotnet run --project example [-- FILE_NAME]: FILE_NAME is a file the service serves.
using System;
using System.IO;
using System.Threading.Tasks;
using Com.ZalnoVel.Data;
using Com.ZalnoVel.Net;
using Windows.Storage;

namespace Example
{
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            ApiPool pool = ApiPool.Instance;

            Console.WriteLine("system token obtained: " + await pool.GetSystemTokenAndSetStatus());

            HttpRes challenge = await pool.GetUserChallenge();
            Console.WriteLine("challenge: " + challenge.Contents);
            HttpRes login = await pool.GetUserToken("reader", "secret", (string)challenge.Contents);
            Auth auth = login.Contents as Auth;
            Console.WriteLine("logged in as " + auth?.UserName + ", sdid " + auth?.SDIDCredential["reader"]);

            HttpRes categories = await pool.CategoryGetList();
            Console.WriteLine("categories: " + categories.Contents);

            HttpRes book = await pool.BookGetBasicInfo(1001, 42);
            Console.WriteLine("book: " + book.Contents);

            HttpRes added = await pool.ShelfAdd(auth?.SDIDCredential["reader"], 1001, 42);
            Console.WriteLine("shelf add: ok=" + added.IsOk + ", method " + added["method"] + ", bookid " + added["bookid"]);
            HttpRes shelf = await pool.ShelfGetBookList(1001, false);
            Console.WriteLine("shelf list: ok=" + shelf.IsOk + ", method " + shelf["method"] + ", sdid " + shelf["sdid"]);

            HttpRes comment = await pool.CommentPost(1001, 42, 1, "post-1", "Great", "A fine read.", "5");
            Console.WriteLine("comment: ok=" + comment.IsOk + ", title " + comment["title"] + ", rate " + comment["rate"]);

            string fileName = args.Length > 0 ? args[0] : "README.md";
            string folderPath = Directory.CreateTempSubdirectory("zalnovel-").FullName;
            StorageFolder folder = await StorageFolder.GetFolderFromPathAsync(folderPath);
            bool saved = await pool.DownLoadFile("http://api.bookstore.example/files/" + fileName, folder, fileName);
            string savedPath = Path.Combine(folderPath, fileName);
            Console.WriteLine("download: " + saved + (saved ? ", " + new FileInfo(savedPath).Length + " bytes in " + savedPath : ""));

            Console.WriteLine("order error -20003105: " + HttpError.GetErrorInfo(-20003105));
        }
    }
}
