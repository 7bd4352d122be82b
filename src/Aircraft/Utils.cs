/*
 * Static helpers shared by the game: bit and 2D rotation math, tag and scene checks, gizmo drawing
 * for splines, and currency flows. IsPaymentPossible decides whether a price can be paid now and
 * otherwise sends the player to the shop or to the money-conversion dialog. LoadMainMenu saves,
 * clears the pool and disposes timers before switching scenes.
 */
using System;
using Aircraft;
using Aircraft.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Aircraft
{
    public static class Utils
    {
        /// <summary>
        /// Counts the bits up to the highest set one. For 8 (binary 1000) it shifts four times and
        /// returns 4, so a one-bit mask 1 &lt;&lt; n gives n + 1. Zero or negative values return 0.
        /// </summary>
        public static int GetLayerNumber(int value)
        {
            int result = 0;
            while (value > 0)
            {
                value >>= 1;
                result++;
            }

            return result;
        }

        public static Color SetAlpha(Color c, float a)
        {
            c.a = a;
            return c;
        }

        public static bool Threshold(float value, float border)
        {
            return Mathf.Abs(value) > border;
        }

        public static Quaternion LookAt2D(Transform transf, Vector3 targetPos, float angleShift = 0)
        {
            float angleRadians = Mathf.Atan2(targetPos.y - transf.position.y, targetPos.x - transf.position.x);
            // Converts the atan2 angle to degrees and subtracts angleShift. A target straight
            // above gives 90, or 0 when angleShift is 90.
            float angleDegrees = (180.0f / Mathf.PI) * angleRadians - angleShift;
            return Quaternion.Euler(0, 0, angleDegrees);
        }

        public static Quaternion LookAt2D(Vector2 position, Vector3 targetPos, float angleShift = 0)
        {
            float angleRadians = Mathf.Atan2(targetPos.y - position.y, targetPos.x - position.x);
            float angleDegrees = (180.0f / Mathf.PI) * angleRadians - angleShift;
            return Quaternion.Euler(0, 0, angleDegrees);
        }

        public static void RotateTowards(Transform transf, Vector3 targetPos, float speed, float angleShift = 0)
        {
            Vector3 vectorToTarget = targetPos - transf.position;
            Vector2 faceDirection = GetFaceDirection(transf, angleShift);

            float beforeAngle = Vector2.Angle(faceDirection, vectorToTarget);
            float direction = GetAngleDirection(transf, targetPos, faceDirection);

            Vector3 euler = transf.eulerAngles;
            euler.z += direction * speed * Time.deltaTime;
            transf.eulerAngles = euler;

            // afterAngle is how far this step turned, measured from the old facing. If it exceeds
            // beforeAngle, the turn passed the target, so the rotation is set straight at the
            // target.
            float afterAngle = Vector2.Angle(faceDirection, GetFaceDirection(transf, angleShift));

            if (afterAngle > beforeAngle) //неправильный вектор, надо сразу повернуться
            {
                transf.rotation = LookAt2D(transf, targetPos, angleShift);
            }
        }

        private static Vector2 GetFaceDirection(Transform transf, float angleShift)
        {
            // Transform.right rotated by angleShift around z; the cast to Vector2 drops z.
            return Quaternion.Euler(0.0f, 0.0f, angleShift)*transf.right;
        }

        public static float GetAngleDirection(Transform transf, Vector3 targetPos, Vector2 faceDirecion)
        {
            Vector3 vectorToTarget = targetPos - transf.position;
            // The z of the cross product is positive when the target lies counterclockwise of the
            // facing. Mathf.Sign returns 1 for zero too, so a target straight ahead or straight
            // behind gives a counterclockwise turn.
            return Mathf.Sign(Vector3.Cross(faceDirecion, vectorToTarget).z);
        }

        public static bool IsPlayerTag(string tag)
        {
            return tag == Constants.PlayerTag;
        }

        public static bool IsGroundTag(string tag)
        {
            return tag == Constants.GroundTag;
        }

        public static bool IsProjectileTag(string tag)
        {
            return tag == Constants.ProjectileTag;
        }

        public static void SetAngle(Transform t, float angle)
        {
            Vector3 euler = t.eulerAngles;
            euler.z = angle;
            t.eulerAngles = euler;
        }

        public static void SetZ(Transform t, float z)
        {
            Vector3 pos = t.position;
            pos.z = z;
            t.position = pos;
        }

        /// <summary>
        /// Uses the Gizmos API, so it only draws when called from OnDrawGizmos or
        /// OnDrawGizmosSelected.
        /// </summary>
        public static void DrawSpline(GoSpline spline, Color splineColor, Color pointsColor)
        {
            Gizmos.color = splineColor;
            spline.drawGizmos(50.0f);
            splineColor.a = 0.5f;
            Gizmos.color = splineColor;

            Vector3 up = Vector3.up*0.3f;
            Vector3 right = Vector3.right*0.3f;

            foreach (var node in spline.nodes)
            {
                // Each node gets a half-transparent sphere of radius 0.3 and a cross of two
                // 0.6-long lines in pointsColor.
                Vector3 p = node;
                Gizmos.color = splineColor;
                Gizmos.DrawWireSphere(p, 0.3f);

                Gizmos.color = pointsColor;
                Gizmos.DrawLine(p + up, p - up);
                Gizmos.DrawLine(p - right, p + right);
            }
        }

        public static bool IsPaymentPossible(int price, bool isPremium)
        {
            // Returns true only when the price fits: premium prices are checked against
            // PremiumMoney, common prices against CommonMoney. Otherwise it returns false after
            // steering the player on. A common price covered by both balances together opens the
            // conversion dialog, for example a price of 120 with 100 common and 30 premium.
            // Anything else goes to the shop.
            UserPrefs prefs = UserPrefs.Instance;
            GUIElements destinationWindow = GUIElements.ShopPanel;
            string label = "BuyPremiumCurrencyLabel";
            Color color = GameSettings.PremiumColor;
            if (isPremium)
            {
                if (price <= prefs.PremiumMoney) return true;
            }
            else
            {
                if (price <= prefs.CommonMoney) return true;
                if (price <= prefs.PremiumMoney + prefs.CommonMoney)
                {
                    destinationWindow = GUIElements.ConvertMoneyPanel;
                    label = "TransferFinancesLabel";
                    color = GameSettings.OrangeColor; 
                }
            }

            if (!IsMainMenu() && destinationWindow == GUIElements.ShopPanel)
            {
                Aircraft.UI.MainMenuPanelView.RedirectToShop();
                return false;
            }


            // Yes on the dialog opens the chosen window. Outside the main menu only the conversion
            // dialog gets here; a shop destination goes through RedirectToShop instead.
            DialogsManager.Show<YesNoDialogView>(GUIElements.YesNoPanel).Initialize(() => { DialogsManager.Show(destinationWindow); },
                label, YesNoDialogView.Mode.YesNo, color);

            return false;
        }

        public static void LoadMainMenu()
        {
            UserPrefs.Instance.Save();

            PoolManager.Clear();
            TimerManager.DisposeAll();

            Time.timeScale = 0;
            SceneManager.LoadScene("Main", LoadSceneMode.Single);
        }

        public static void SetCurrencySprite(UISprite icon, bool isPremiumMoney)
        {
            icon.spriteName = isPremiumMoney ? "Kmoney" : "Cmoney";
            icon.MakePixelPerfect();
        }

        public static void SetCurrencyColor(UILabel label, bool isPremiumMoney)
        {
            label.color = isPremiumMoney ? GameSettings.PremiumColor : GameSettings.CommonColor;
        }

        public static bool IsMainMenu()
        {
            // ToLower makes the check case-insensitive, so it matches the "Main" scene that
            // LoadMainMenu loads.
            return SceneManager.GetActiveScene().name.ToLower() == "main";
        }

        public static void Explode(Vector2 position, float radius, LayerMask mask)
        {
            // Every collider in the mask within the radius has its PlayableElement killed, with
            // the explosion centre passed on.
            Collider2D[] cols = Physics2D.OverlapCircleAll(position, radius, mask);
            foreach (Collider2D col in cols)
            {
                PlayableElement element = col.GetComponent<PlayableElement>();
                element.Kill(position);
            }
        }
        /// <summary>
        /// Set once the no-internet dialog has shown, so CheckInternet shows it at most once until
        /// this is reset.
        /// </summary>
        public static bool InternetChecked = false;
        public static void AddExpBoost(int price)
        {
            // The boost amount is 50 whatever the price; price only sets how much premium money is
            // spent.
            UserPrefs.Instance.AddExpBoost(50);
            UserPrefs.Instance.SpendPremiumMoney(price);
        }

        public static void AddMoneyBoost(int price)
        {
            UserPrefs.Instance.AddMoneyBoost(50);
            UserPrefs.Instance.SpendPremiumMoney(price);
        }

        public static void CheckInternet()
        {
            if (Application.internetReachability == NetworkReachability.NotReachable && !InternetChecked)
            {
                InternetChecked = true;
                DialogsManager.Show(GUIElements.InternetNotAvailablePanel);
            }
        }
    }
}
