/*
 * Binds the Java class com/norvevo/constants/StringMessages and copies its message texts into C#
 * constants, with the same JNI member cache and constructors used for creating or wrapping the
 * Java object.
 */
using System;
using Android.Runtime;
using Com.Norvevo.Constants;
using Java.Interop;
using Java.Lang;

namespace Com.Norvevo.Constants
{
	[global::Android.Runtime.Register ("com/norvevo/constants/StringMessages", DoNotGenerateAcw=true)]
	public partial class StringMessages : global::Java.Lang.Object
	{

		/// <summary>
		/// Must name the same Java class as the Register attribute, or type lookups through this
		/// cache fail.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/norvevo/constants/StringMessages", typeof (StringMessages));

		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get {
				return _members;
			}
		}

		protected override IntPtr ThresholdClass {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		protected override global::System.Type ThresholdType {
			get {
				return _members.ManagedPeerType;
			}
		}

		protected StringMessages (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		[Register (".ctor", "()V", "")]
		public unsafe StringMessages () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Skips creation when a Java peer already backs this instance.
			if (Handle != IntPtr.Zero)
				return;

			try {
			
			global::Java.Interop.JniObjectReference o = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			SetHandle (o.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
			
			} finally {
			}
		}

		/// <summary>
		/// Const values are inlined into callers, so edits need those callers rebuilt and must
		/// match the Java fields.
		/// </summary>
		[Register ("STR_DECODING_HAS_BEEN_FAILED")]
		public const string StrDecodingHasBeenFailed = "Decoding operation failed with an unexpected error";

		[Register ("STR_EMPTY_TRANSACTION_INFO")]
		public const string StrEmptyTransactionInfo = "Transaction information is empty";

		[Register ("STR_OK")]
		public const string StrOk = "OK";
	}
}
