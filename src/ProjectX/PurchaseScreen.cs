/*
 * Shows a popup that offers the full-game purchase through in-app billing (Xamarin.InAppBilling),
 * with yes and no buttons drawn over a dimmed background. LoadContent takes its textures and beep
 * sound from the MemoryContent static lookups, then opens the billing connection; once connected,
 * it queries the product with id fullgame and reads existing purchases. Yes starts a purchase only
 * when a product is known and nothing has been bought; no, back and the activity result all close
 * the screen. Unloading disconnects the billing service and asks the screen manager to recheck the
 * purchase state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using MiraBex;

using Xamarin.InAppBilling; 
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.OS;
using Android.App;

namespace ProjectX
{
   internal class PurchaseScreen : Form
    {
        Button btnYes;
        Button btnNo;
        Texture2D backTexture;
        IList<Product> products;
        IList<Purchase> purchases;
        InAppBillingServiceConnection serviceConnection;

        public PurchaseScreen()
            : base()
        {
            IsPopup = true;
        }

         public override void LoadContent()
        {
            #region Load

            string ImageLocation = "Textures\\Interface\\";
            string ImageLocation2 = "Textures\\Menu\\";

            // The dictionary indexers throw if MemoryContent has not loaded these keys, so this
            // screen must open only after the loading pass has finished.
            backTexture = MemoryContent.Textures[ImageLocation2 + "A_10"];
            btnYes = new Button(new Vector2(300, 235), MemoryContent.Textures[ImageLocation + "I_1"], MemoryContent.Textures[ImageLocation + "I_1"], Color.White, 1, 1);
            btnNo = new Button(new Vector2(300, 295), MemoryContent.Textures[ImageLocation + "I_2"], MemoryContent.Textures[ImageLocation + "I_2"], Color.White, 1, 1);

            btnYes.Clicked += new MiraBex.control.ClickedEventHandler(btnYes_Clicked);
            btnNo.Clicked += new MiraBex.control.ClickedEventHandler(btnNo_Clicked);

            AddControl("yes", btnYes);
            AddControl("no", btnNo);
            MemoryContent.SoundEffects["SFX\\Beep"].Play();

            base.LoadContent();

            Initialze();

            #endregion
        }

         /// <summary>
         /// Forwards the billing result from the hosting activity to the billing handler, then
         /// closes the screen whatever the result was.
         /// </summary>
         public void HandleActivityResult(int requestCode, Result resultCode, Intent data)
         {
             serviceConnection.BillingHandler.HandleActivityResult(requestCode, resultCode, data);
             KillScreen();
         }


        void btnYes_Clicked(object sender, TouchEventArgs e)
        {
            // products is filled by an async query and may still be null just after connecting, in
            // which case the tap does nothing. purchases.Count == 0 stops an owner from buying
            // again, and only the first queried product is bought.
            if (products != null && products.Any() && purchases != null && purchases.Count == 0)
                serviceConnection.BillingHandler.BuyProduct(products.FirstOrDefault());
        }

        void btnNo_Clicked(object sender, TouchEventArgs e)
        {
            KillScreen();
        }

         public override void HandleInput(InputState input)
        {
            #region Handle Input

            if (input.IsBackButton())
                KillScreen();

            base.HandleInput(input);
            #endregion
        }

         #region methods
         public void Initialze()
         {
             // OnConnected is subscribed before Connect so the handler is in place when the
             // connection reports. The error handler is attached only inside it, so the message
             // box appears only for errors raised after connecting.
             serviceConnection = new InAppBillingServiceConnection((Activity)ScreenManager.Activity, ScreenManager.Key);
             serviceConnection.OnConnected += () =>
             {
                 serviceConnection.OnInAppBillingError += (Xamarin.InAppBilling.InAppBillingErrorType error, string message) =>
                 {
                     RetroWarfare.Utils.MessageBoxHelper.Show(ScreenManager.Activity, "An error occurred. Check your Internet connection, or try again later", "Error");
                 };

                 // GetInAppItems is async void and not awaited, so RefreshPurchases runs while the
                 // inventory query may still be pending.
                 GetInAppItems();
                 RefreshPurchases();
             };
             serviceConnection.Connect();
         }

         private async void GetInAppItems()
         {
             // Requests only the product id fullgame; products stays null until this completes.
             products = await serviceConnection.BillingHandler.QueryInventoryAsync(new List<string> { "fullgame" }, Xamarin.InAppBilling.ItemType.Product);
         }

         private void RefreshPurchases()
         {
             //Get available purchases
             if(purchases != null){purchases.Clear();}
             purchases = serviceConnection.BillingHandler.GetPurchases(Xamarin.InAppBilling.ItemType.Product);
         }

         #endregion

         #region Draw

         public override void Draw(GameTime gameTime)
        {
            if (backTexture != null)
            {
                // Dims the screens underneath to two thirds of the transition alpha before drawing
                // the panel, and only when the background texture was found.
                ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);
                ScreenManager.SpriteBatch.Begin(SpriteSortMode.Immediate, null, null, null, null, null, ScreenManager.Scale);
                ScreenManager.SpriteBatch.Draw(backTexture, new Vector2(230, 110), Color.White);
                ScreenManager.SpriteBatch.End();
            }

            

            base.Draw(gameTime);
        }
         #endregion


        /// <summary>
        /// The connection is disconnected, disposed and nulled once. PurchaseCheck runs afterwards,
        /// so the manager rechecks the purchase state when the popup goes away, and not at all if
        /// billing was never initialized.
        /// </summary>
        public override void UnloadContent()
         {
             if (serviceConnection != null)
             {

                 serviceConnection.Disconnect();
                 serviceConnection.Dispose();
                 serviceConnection = null;

                 ScreenManager.PurchaseCheck();

             }

             base.UnloadContent();
         }
    }
}
