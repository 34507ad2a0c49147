// Stand-in for the EGLS sign-in and payment SDK as the game's Android activity exposes it to Unity
// (UnityPlayer.currentActivity): InitEGLS, eglsShowLogin, eglsShowPayingUI and onEnterGame, with
// the SDK's answers sent back by UnitySendMessage to the "EGLSManager" object. Sign-in answers at
// once with the test account named by the PROJECTRPG_TEST_ACCOUNT setting ("testuser" when unset);
// payment answers as EglsPayment decides. This is a stand-in, not the real library.
using System;
using System.Security.Cryptography;
using System.Text;
using com.unity3d.player;

namespace Egls
{
    public class EglsActivity
    {
        private const string Receiver = "EGLSManager";
        private const string TestAccountSetting = "PROJECTRPG_TEST_ACCOUNT";

        private string m_payChannel;

        public void InitEGLS(string payChannel, bool isDebug)
        {
            m_payChannel = payChannel;
            UnityPlayer.UnitySendMessage(Receiver, "onInitSDK", "0");
        }

        /// <summary>Signs in with the test account: "0;accountUid;accountId".</summary>
        public void eglsShowLogin(bool isSwitchAccount)
        {
            string account = Environment.GetEnvironmentVariable(TestAccountSetting);
            if (string.IsNullOrEmpty(account))
            {
                account = "testuser";
            }
            UnityPlayer.UnitySendMessage(Receiver, "onLoginProcess", "0;" + AccountUid(account) + ";" + account);
        }

        public void eglsShowPayingUI(string amount, string productId, string productName, string cpOrderInfo, int payChannel, bool isSandboxMode, string wePartnerNo)
        {
            if (EglsPayment.Pay(amount, productId, cpOrderInfo))
            {
                UnityPlayer.UnitySendMessage(Receiver, "onClientPayFinish", cpOrderInfo);
            }
            else
            {
                UnityPlayer.UnitySendMessage(Receiver, "onClientPayError", "unpaid");
            }
        }

        public void onEnterGame()
        {
            Console.WriteLine("[EGLS] entered game (pay channel " + m_payChannel + ")");
        }

        /// <summary>The account's uid: the first 16 hex digits of the SHA-256 of its name (the game's server checks a key with it).</summary>
        public static string AccountUid(string account)
        {
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(account));
                var sb = new StringBuilder();
                for (int i = 0; i < 8; i++)
                {
                    sb.Append(hash[i].ToString("x2"));
                }
                return sb.ToString();
            }
        }
    }
}
