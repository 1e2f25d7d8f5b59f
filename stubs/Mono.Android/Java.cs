// Stand-in for the Java interop layer of Xamarin.Android (Java.Lang, Java.IO, Java.Interop; not served
// on NuGet): there is no Java VM here, so a peer holds a fake handle and keeps its state in .NET.
using System;
using System.Threading;
using Android.Runtime;

namespace Java.Interop
{
    public interface IJavaPeerable { }

    public struct JniArgumentValue { }

    public struct JniObjectReference
    {
        public JniObjectReference(IntPtr handle) { Handle = handle; }
        public IntPtr Handle { get; }
    }

    public class JniType
    {
        public JniType(string name) { Name = name; PeerReference = JniPeerMembers.NewReference(); }
        public string Name { get; }
        public JniObjectReference PeerReference { get; }
    }

    public class JniPeerMembers
    {
        static long lastHandle;
        internal static JniObjectReference NewReference() => new JniObjectReference(new IntPtr(Interlocked.Increment(ref lastHandle)));

        public JniPeerMembers(string jniPeerTypeName, Type managedPeerType)
        {
            JniPeerType = new JniType(jniPeerTypeName);
            ManagedPeerType = managedPeerType;
            InstanceMethods = new JniInstanceMethods();
        }

        public JniType JniPeerType { get; }
        public Type ManagedPeerType { get; }
        public JniInstanceMethods InstanceMethods { get; }

        public sealed class JniInstanceMethods
        {
            /// <summary>
            /// Unlike Java.Interop, this creates no Java object and ignores its arguments; it only
            /// returns the next fake handle.
            /// </summary>
            public unsafe JniObjectReference StartCreateInstance(string constructorSignature, Type declaringType, JniArgumentValue* parameters) => NewReference();
            public unsafe void FinishCreateInstance(string constructorSignature, IJavaPeerable self, JniArgumentValue* parameters) { }
        }
    }

    public class XAPeerMembers : JniPeerMembers
    {
        public XAPeerMembers(string jniPeerTypeName, Type managedPeerType) : base(jniPeerTypeName, managedPeerType) { }
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor)]
    public sealed class ExportAttribute : Attribute
    {
        public ExportAttribute(string name) { Name = name; }
        public string Name { get; }
    }
}

namespace Java.Lang
{
    public class Object : Java.Interop.IJavaPeerable, IDisposable
    {
        static readonly Java.Interop.JniPeerMembers members = new Java.Interop.XAPeerMembers("java/lang/Object", typeof(Object));

        public Object() { Handle = Java.Interop.JniPeerMembers.NewReference().Handle; }
        /// <summary>
        /// Ignores transfer, unlike Xamarin.Android.
        /// </summary>
        public Object(IntPtr handle, JniHandleOwnership transfer) { Handle = handle; }

        public IntPtr Handle { get; private set; }
        public virtual Java.Interop.JniPeerMembers JniPeerMembers => members;
        protected virtual IntPtr ThresholdClass => members.JniPeerType.PeerReference.Handle;
        protected virtual Type ThresholdType => typeof(Object);

        protected void SetHandle(IntPtr value, JniHandleOwnership transfer) { Handle = value; }
        public void Dispose() { Handle = IntPtr.Zero; }
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) { AbsolutePath = System.IO.Path.GetFullPath(path); }
        public string AbsolutePath { get; }
        /// <summary>
        /// Ignores readable and changes no permissions, unlike Java's File.setReadable; it just
        /// returns whether the path exists as a file or folder.
        /// </summary>
        public bool SetReadable(bool readable) => System.IO.File.Exists(AbsolutePath) || System.IO.Directory.Exists(AbsolutePath);
    }
}
