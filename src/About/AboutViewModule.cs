/*
 * Holds the version, file version and build time strings for the about window. Each setter stores
 * the value and then raises PropertyChanged with the property's name, even when the value is
 * unchanged, so bound controls refresh. With no subscribers, the null check skips the event.
 */
using System.ComponentModel;

namespace ZendeRo.About
{
    public class AboutViewModule:INotifyPropertyChanged
    {
        /// <summary>
        /// Fields start as empty strings, so a binding that reads a property before any set gets
        /// empty text rather than null.
        /// </summary>
        private string _version = "";
        private string _fileVersion = "";
        private string _compileTime = "";

        public event PropertyChangedEventHandler PropertyChanged;
        
        public string Version
        {
            get
            {
                return _version;
            }
            set
            {
                _version = value;
                if(PropertyChanged != null)
                {
                    // The name passed here must match the property name exactly, because a binding
                    // refreshes only for the name it listens to.
                    PropertyChanged(this, new PropertyChangedEventArgs("Version"));
                }
            }
        }

        public string FileVersion
        {
            get
            {
                return _fileVersion;
            }
            set
            {
                _fileVersion = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("FileVersion"));
                }
            }
        }

        public string CompileTime
        {
            get
            {
                return _compileTime;
            }
            set
            {
                _compileTime = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("CompileTime"));
                }
            }
        }
    }
}
