/*
 * Deserialization targets for Products.json. Each ProductModel holds a store link, per-culture
 * text keyed by culture name, and a Base64 thumbnail that ThumbBitmapSource turns into a WPF
 * bitmap on demand. ProductInformationModel is the DisplayName and Description pair for one
 * culture.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Media.Imaging;

namespace EncryptTool.ViewModel
{
    public class ProductModel : INotifyPropertyChanged
    {
        [JsonProperty("FieldName")]
        public string FieldName { get; set; }

        [JsonProperty("ProductHyperLink")]
        public string ProductHyperLink { get; set; }

        [JsonProperty("MultiLanguageDictionary")]
        public Dictionary<string, ProductInformationModel> MultiLanguageDictionary { get; set; }

        [JsonProperty("ThumbBase64")]
        public string ThumbBase64 { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        private string _displayName;

        /// <summary>
        /// Raises PropertyChanged on every set, even when the new value equals the old one.
        /// </summary>
        public string DisplayName
        {
            get => _displayName;
            set
            {
                _displayName = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DisplayName)));
            }
        }

        private string _description;

        public string Description
        {
            get => _description;
            set
            {
                _description = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Description)));
            }
        }

        /// <summary>
        /// Decodes on every read: each access converts the Base64 text and builds a new
        /// BitmapImage. Empty or whitespace text yields null. Text that is not valid Base64 makes
        /// Convert.FromBase64String throw FormatException.
        /// </summary>
        public BitmapSource ThumbBitmapSource
        {
            get
            {
                if (string.IsNullOrWhiteSpace(ThumbBase64)) { return null; }
                var bytes = Convert.FromBase64String(ThumbBase64);
                var image = new BitmapImage();
                image.BeginInit();
                image.StreamSource = new MemoryStream(bytes);
                image.EndInit();
                return image;
            }
        }
    }

    public class ProductInformationModel
    {
        [JsonProperty("DisplayName")]
        public string DisplayName { get; set; }

        [JsonProperty("Description")]
        public string Description { get; set; }
    }
}
