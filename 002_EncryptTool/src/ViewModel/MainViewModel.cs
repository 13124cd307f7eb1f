/*
 * Drives the main window. Its commands put a new page into the shared navigation frame, report
 * page clicks to an analytics manager, or hand a target to Process.Start. The product list loads
 * lazily: the first read of OtherProducts calls InitLoadOtherProducts. That method reads
 * Products.json from the application base directory and picks each product's text for the current
 * UI language, falling back to en-US. As a side effect it sets TitleModel from ProductService.
 * Within this class, TitleModel is filled only by that load, so bindings see it only after
 * something has read OtherProducts.
 */
using EncryptTool.Utility;
using EncryptTool.Views;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Microsoft.WindowsAPICodePack.Dialogs;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Media;

namespace EncryptTool.ViewModel
{
    public class MainViewModel : ViewModelBase
    {
        public string Vesion
        {
            get => vesion;
            set
            {
                vesion = value;
                RaisePropertyChanged(() => Vesion);
            }
        }

        /// <summary>
        /// The initial value is App.PackageVesion formatted with ToString(3); the setter raises
        /// change notification for Vesion on every assignment.
        /// </summary>
        private string vesion = App.PackageVesion.ToString(3);

        /// <summary>
        /// All six commands are created here, so they exist before the view first reads the command
        /// properties.
        /// </summary>
        public MainViewModel()
        {
            EncryptCommand = new RelayCommand(EncryptCommandExcuted);
            DescryptCommand = new RelayCommand(DescryptCommandExcuted);
            EvalutionCommand = new RelayCommand(EvalutionCommandExcuted);
            MoreCommand = new RelayCommand(MoreCommandExcuted);
            OpenOtherProductCommand = new RelayCommand<Product>(OpenOtherProductCommandExcuted);
            OfficeWebsiteCommand = new RelayCommand(OfficeWebsiteCommandExcuted);
        }

        private void OfficeWebsiteCommandExcuted()
        {
            System.Diagnostics.Process.Start("https://www.encrypt-apps.example/cn/");
        }

        /// <summary>
        /// StoreAddresss comes straight from the product's ProductHyperLink in Products.json and
        /// goes to the shell unchanged.
        /// </summary>
        private void OpenOtherProductCommandExcuted(Product obj)
        {
            System.Diagnostics.Process.Start(obj.StoreAddresss);
        }

        private void MoreCommandExcuted()
        {
            // Each navigation assigns a new page instance to the shared frame, so no page state
            // survives between visits.
            NavigateHelper.Frame.Content = new MorePage();
        }

        private void EvalutionCommandExcuted()
        {
            System.Diagnostics.Process.Start("ms-windows-store://pdp/?productid=YOUR_PRODUCT_ID");
        }

        private void DescryptCommandExcuted()
        {
            NavigateHelper.Frame.Content = new DescryptProviderPage();

            // The analytics event is reported only after the frame has already switched to the new
            // page.
            BelviLixAnalysisUnite.BelviLixAnalysisManager.ReportCustomEvent("descrypt_page_click");
        }

        private void EncryptCommandExcuted()
        {
            NavigateHelper.Frame.Content = new EncryptPrivoderPage();
            BelviLixAnalysisUnite.BelviLixAnalysisManager.ReportCustomEvent("encrypt_page_click");
        }

        private TitleModel titleModel;

        public TitleModel TitleModel
        {
            get { return titleModel; }
            set { Set(ref titleModel, value); }
        }

        /// <summary>
        /// Reads and deserializes Products.json synchronously on the calling thread. A missing file
        /// or malformed JSON throws from here, which means it surfaces from the OtherProducts
        /// getter.
        /// </summary>
        public void InitLoadOtherProducts()
        {
            var productModels = JsonConvert.DeserializeObject<List<ProductModel>>(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Products.json")));

            var lang = LanguageHelper.GetLanguage(LanguageHelper.CultureName);
            // The same lang value is used as a key into ProductService here and is then widened to
            // a full culture name below.
            this.TitleModel = ProductService.GetTitleModel(lang);

            var nameList = new List<string>()
            {
                "zh-CN",
                "ja-JP",
                "ko-KR",
                "ru-RU",
                "fr-FR",
                "de-DE",
                "th-TH",
                "vi-VN",
                "es-ES",
                "pt-PT",
                "en-US"
            };

            // Maps a language prefix to a full culture name by taking the first entry that starts
            // with it, for example "ja" becomes "ja-JP" and "pt" becomes "pt-PT". List order
            // decides which entry wins if more than one matches.
            lang = nameList.Find(item => item.StartsWith(lang));

            var productList = new List<Product>();

            foreach (var productModel in productModels)
            {
                ProductInformationModel informationModel = null;
                // A product that has no text for the chosen culture uses its "en-US" entry, so
                // every product in Products.json needs that key.
                if (productModel.MultiLanguageDictionary.Keys.Contains(lang))
                {
                    informationModel = productModel.MultiLanguageDictionary[lang];
                }
                else
                {
                    informationModel = productModel.MultiLanguageDictionary["en-US"];
                }
                // Image is taken from ThumbBitmapSource, which decodes the Base64 thumbnail on
                // each read, so each product's thumbnail is decoded once per load here.
                productList.Add(new Product()
                {
                    Title = informationModel.DisplayName,
                    Description = informationModel.Description,
                    StoreAddresss = productModel.ProductHyperLink,
                    Image = productModel.ThumbBitmapSource
                });
            }

            // Assigning through the property setter raises change notification, and this also
            // happens when the getter itself triggers the load.
            this.OtherProducts = new ObservableCollection<Product>(productList);
        }

        private ObservableCollection<Product> otherProducts;

        /// <summary>
        /// 其他产品
        /// </summary>
        public ObservableCollection<Product> OtherProducts
        {
            // A null backing field triggers the load, so the first reader pays for the file read
            // and the image decoding.
            get
            {
                if (otherProducts == null)
                {
                    InitLoadOtherProducts();
                }
                return otherProducts;
            }
            set { Set(ref otherProducts, value); }
        }

        public RelayCommand EncryptCommand { get; set; }
        public RelayCommand DescryptCommand { get; set; }

        /// <summary>
        /// 评价软件命令
        /// </summary>
        public RelayCommand EvalutionCommand { get; private set; }

        public RelayCommand MoreCommand { get; private set; }

        public RelayCommand<Product> OpenOtherProductCommand { get; private set; }

        public RelayCommand OfficeWebsiteCommand { get; set; }
    }

    /// <summary>
    /// Display item for the product list. InitLoadOtherProducts fills Title, Description,
    /// StoreAddresss and Image.
    /// </summary>
    public class Product
    {
        public string Title { get; set; }

        public string Description { get; set; }

        public string ImageSource { get; set; }

        public string StoreAddresss { get; set; }

        public ImageSource Image { get; set; }
    }
}
