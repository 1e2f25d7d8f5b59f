/*
 * Exposes the Java class com/norvevo/constants/ParameterConstants to managed code as a binding,
 * with its string constants copied in as C# const fields. Most constants are query-string
 * fragments of the form "&Name=", meant to be joined with values to build request parameters. The
 * Key and Value constants are bare names and words with no separators. The JNI members and
 * constructors let managed code create or wrap instances of the Java class.
 */
using System;
using Android.Runtime;
using Com.Norvevo.Constants;
using Java.Interop;
using Java.Lang;

namespace Com.Norvevo.Constants
{
	[global::Android.Runtime.Register ("com/norvevo/constants/ParameterConstants", DoNotGenerateAcw=true)]
	public partial class ParameterConstants : global::Java.Lang.Object
	{

		/// <summary>
		/// Shared JNI member cache for the Java class; class_ref, the threshold properties and the
		/// constructor all resolve the Java type through it, so its class path must match the
		/// Register name above.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/norvevo/constants/ParameterConstants", typeof (ParameterConstants));

		/// <summary>
		/// Raw JNI class handle of the bound Java type, read from the cached peer type.
		/// </summary>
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

		/// <summary>
		/// ThresholdClass and ThresholdType give the Java class and the managed type this binding
		/// maps, which the Java.Lang.Object base uses when it dispatches calls and creates peers.
		/// </summary>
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

		/// <summary>
		/// Wraps an existing Java instance; the transfer argument decides whether this wrapper
		/// takes ownership of the passed reference.
		/// </summary>
		protected ParameterConstants (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		[Register (".ctor", "()V", "")]
		public unsafe ParameterConstants () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A handle already set means the Java peer exists, so creating a second Java object
			// here would orphan it.
			if (Handle != IntPtr.Zero)
				return;

			try {
			
			// Passing GetType() rather than the bound type lets a managed subclass get its own
			// Java peer class.
			global::Java.Interop.JniObjectReference o = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			// TransferLocalRef hands the new local reference to this wrapper, which then owns it;
			// the Java constructor runs only afterwards in FinishCreateInstance.
			SetHandle (o.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
			
			} finally {
			}
		}

		/// <summary>
		/// Constants with a leading "&amp;" go after an earlier parameter; for example MerchantCode
		/// + "M1" + Amount + "1.00" yields "MerchantCode=M1&amp;Amount=1.00". Being const, values
		/// are compiled into callers and must stay equal to the Java fields named in Register.
		/// </summary>
		[Register ("ACTION_TYPE")]
		public const string ActionType = "&ActionType=";

		[Register ("AMOUNT")]
		public const string Amount = "&Amount=";

		[Register ("ANDROID_ID")]
		public const string AndroidId = "&ANDROIDIDStr=";

		[Register ("BACKEND_URL")]
		public const string BackendUrl = "&BackendURL=";

		[Register ("BAR_CODE_NO")]
		public const string BarCodeNo = "&BarcodeNo=";

		[Register ("CCC_VV")]
		public const string CccVv = "&CCCVV=";

		[Register ("CCTRANS_ID")]
		public const string CctransId = "&CCTransId=";

		[Register ("CC_HOLDER_NAME")]
		public const string CcHolderName = "&CCHolderName=";

		[Register ("CC_MONTH")]
		public const string CcMonth = "&CCMonth=";

		[Register ("CC_NO")]
		public const string CcNo = "&CCNo=";

		[Register ("CC_YEAR")]
		public const string CcYear = "&CCYear=";

		[Register ("COUNTRY")]
		public const string Country = "&Country=";

		[Register ("CURRENCY")]
		public const string Currency = "&Currency=";

		[Register ("ENV")]
		public const string Env = "&env=";

		[Register ("IMEI")]
		public const string Imei = "&IMEIStr=";

		[Register ("IMSI")]
		public const string Imsi = "&IMSIStr=";

		/// <summary>
		/// The Key constants carry no "&amp;" or "=", so they are bare names, not query fragments.
		/// </summary>
		[Register ("KEY_ALIPAY_TRANS_ID")]
		public const string KeyAlipayTransId = "alipay_trans_id";

		[Register ("KEY_CURRENCY")]
		public const string KeyCurrency = "currency";

		[Register ("KEY_ERROR")]
		public const string KeyError = "error";

		[Register ("KEY_EXCHANGE_RATE")]
		public const string KeyExchangeRate = "exchange_rate";

		[Register ("KEY_OUT_TRADE_NO")]
		public const string KeyOutTradeNo = "out_trade_no";

		[Register ("KEY_PARTNER_REFUND_ID")]
		public const string KeyPartnerRefundId = "partner_refund_id";

		[Register ("KEY_PARTNER_TRANS_ID")]
		public const string KeyPartnerTransId = "partner_trans_id";

		[Register ("KEY_REFUND_AMOUNT")]
		public const string KeyRefundAmount = "refund_amount";

		[Register ("KEY_REFUND_AMOUNT_CNY")]
		public const string KeyRefundAmountCny = "refund_amount_cny";

		[Register ("KEY_RESULT_CODE")]
		public const string KeyResultCode = "result_code";

		[Register ("KEY_RETRY_FLAG")]
		public const string KeyRetryFlag = "retry_flag";

		[Register ("LANG")]
		public const string Lang = "&Lang=";

		[Register ("LINE1")]
		public const string Line1 = "&Line1Str=";

		[Register ("MAC")]
		public const string Mac = "&MACStr=";

		/// <summary>
		/// Unlike most fragments this one has no leading "&amp;", so it can open a query string.
		/// </summary>
		[Register ("MERCHANT_CODE")]
		public const string MerchantCode = "MerchantCode=";

		[Register ("MERCHANT_KEY")]
		public const string MerchantKey = "&MerchantKey=";

		[Register ("PAYMENT_ID")]
		public const string PaymentId = "&PaymentId=";

		[Register ("PNAME")]
		public const string Pname = "&pname=";

		[Register ("PROD_DESC")]
		public const string ProdDesc = "&ProdDesc=";

		[Register ("PVCODE")]
		public const string Pvcode = "&pvcode=";

		[Register ("PVNAME")]
		public const string Pvname = "&pvname=";

		[Register ("REFUND_AMOUNT")]
		public const string RefundAmount = "&RefundAmount=";

		[Register ("REFUND_REASON")]
		public const string RefundReason = "&RefundReason=";

		[Register ("REF_NO")]
		public const string RefNo = "&RefNo=";

		[Register ("RESPONSE_URL")]
		public const string ResponseUrl = "&ResponseURL=";

		[Register ("RE_MARK")]
		public const string ReMark = "&Remark=";

		[Register ("SERIAL1")]
		public const string Serial1 = "&Serial1Str=";

		[Register ("SERIAL2")]
		public const string Serial2 = "&Serial2Str=";

		[Register ("SIM_SERIAL")]
		public const string SimSerial = "&SimSerialStr=";

		[Register ("STORE_NAME")]
		public const string StoreName = "&StoreNameStr=";

		[Register ("TOKEN_ID")]
		public const string TokenId = "&TokenId=";

		/// <summary>
		/// Also lacks the leading "&amp;", so it can likewise start a parameter list.
		/// </summary>
		[Register ("TRANS_ID")]
		public const string TransId = "TransId=";

		/// <summary>
		/// The Register name is mixed case, unlike the upper-case names elsewhere, and must match
		/// the Java field exactly.
		/// </summary>
		[Register ("TerminalID")]
		public const string TerminalID = "&TerminalID=";

		[Register ("USER_CONTACT")]
		public const string UserContact = "&UserContact=";

		[Register ("USER_EMAIL")]
		public const string UserEmail = "&UserEmail=";

		[Register ("USER_NAME")]
		public const string UserName = "&UserName=";

		/// <summary>
		/// Plain status words; comparisons against them are case-sensitive when made with ordinary
		/// string equality.
		/// </summary>
		[Register ("VALUE_FAILED")]
		public const string ValueFailed = "FAILED";

		[Register ("VALUE_SUCCESS")]
		public const string ValueSuccess = "SUCCESS";

		[Register ("XFIELD_1")]
		public const string Xfield1 = "&xfield1=";

		[Register ("XFIELD_2")]
		public const string Xfield2 = "&xfield2=";

		[Register ("XFIELD_3")]
		public const string Xfield3 = "&xfield3=";

		[Register ("XFIELD_4")]
		public const string Xfield4 = "&xfield4=";

		[Register ("XFIELD_5")]
		public const string Xfield5 = "&xfield5=";
	}
}
