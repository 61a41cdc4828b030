// Stand-in for the Firebase Unity SDK (Firebase, Firebase.Extensions, Firebase.Auth, Firebase.Storage): not the real Firebase; one in-memory backend in this process, no network.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
    public enum DependencyStatus { Available }

    public static class FirebaseApp
    {
        public static DependencyStatus CheckDependencies() => DependencyStatus.Available;
        public static FrameTask<DependencyStatus> FixDependenciesAsync() => FrameTask.Done(DependencyStatus.Available);
    }

    // What the stand-in's calls return: complete when returned; ContinueWith runs the continuation on the frame loop
    // (Engine.Post, so during a later Engine.Frame, in order), never on another thread.
    public class FrameTask<T> : Task<T>
    {
        internal FrameTask(Func<T> f) : base(f) { RunSynchronously(TaskScheduler.Default); }
        public Task ContinueWith(Action<FrameTask<T>> a) => ContinueWith(_ => a(this), FrameTask.Frames);
    }

    static class FrameTask
    {
        internal static readonly TaskScheduler Frames = new FrameScheduler();
        internal static FrameTask<T> Done<T>(T v) => new FrameTask<T>(() => v);
        internal static FrameTask<T> Fail<T>(string m) => new FrameTask<T>(() => throw new Exception(m));

        // Runs each queued task inside a posted action; an exception in it leaves the frame as one from Update would.
        class FrameScheduler : TaskScheduler
        {
            protected override void QueueTask(Task t) => Engine.Post(() => { TryExecuteTask(t); if (t.IsFaulted) ExceptionDispatchInfo.Throw(t.Exception.InnerException); });
            protected override bool TryExecuteTaskInline(Task t, bool queued) => !queued && TryExecuteTask(t);
            protected override IEnumerable<Task> GetScheduledTasks() => null;
        }
    }
}

namespace Firebase.Extensions
{
    // The continuation runs on the frame loop, as every continuation of the stand-in's tasks does.
    public static class TaskExtension
    {
        public static Task ContinueWithOnMainThread<T>(this Task<T> task, Action<Task<T>> continuation) => task.ContinueWith(continuation, FrameTask.Frames);
    }
}

namespace Firebase.Auth
{
    public class FirebaseUser
    {
        public string UserId { get; internal set; }
    }

    public class FirebaseAuth
    {
        static FirebaseUser user;
        static FirebaseAuth() { Engine.OnReset += () => user = null; }
        public static FirebaseAuth DefaultInstance { get; } = new FirebaseAuth();
        public FirebaseUser CurrentUser => user;
        // The backend has one anonymous account: every sign-in gets the same id.
        public FrameTask<FirebaseUser> SignInAnonymouslyAsync() => FrameTask.Done(user ??= new FirebaseUser { UserId = "anonymous-1" });
    }
}

namespace Firebase.Storage
{
    public class StorageMetadata { }

    public class FirebaseStorage
    {
        internal static Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
        static FirebaseStorage() { Engine.OnReset += () => files.Clear(); }
        public static FirebaseStorage DefaultInstance { get; } = new FirebaseStorage();
        public StorageReference RootReference => new StorageReference("");
    }

    public class StorageReference
    {
        readonly string path;
        internal StorageReference(string p) { path = p; }
        public StorageReference Child(string p) => new StorageReference((path + "/" + p).Trim('/'));

        public FrameTask<byte[]> GetBytesAsync(long maxDownloadSizeBytes) =>
            !FirebaseStorage.files.TryGetValue(path, out var b) ? FrameTask.Fail<byte[]>("no file stored at " + path)
            : b.Length > maxDownloadSizeBytes ? FrameTask.Fail<byte[]>(path + " is larger than the size asked for")
            : FrameTask.Done((byte[])b.Clone());

        public FrameTask<StorageMetadata> PutBytesAsync(byte[] bytes)
        {
            FirebaseStorage.files[path] = (byte[])bytes.Clone();
            return FrameTask.Done(new StorageMetadata());
        }
    }
}
