/*
 * Groups a Model907ViewModel's console and remote card collections by link side for a device list,
 * and passes the parent's Description through unchanged.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Calvero.Model907.Diagnostics.Models;
using MvvmFoundation.Wpf;

namespace Calvero.Model907.Diagnostics.UI.WPF.Common.ViewModels
{
    public class I2CDeviceListViewModel : ObservableObject
    {
        public I2CDeviceListViewModel(Model907ViewModel model907ViewModel)
        {
            _model907ViewModel = model907ViewModel;
        }

        private Model907ViewModel _model907ViewModel;
        public string Description => _model907ViewModel.Description;

        /// <summary>
        /// Builds a new list on every read. Each Source is cast to
        /// ObservableCollection&lt;ICard&gt;, so the live collections are shared rather than
        /// copied, and a source of another type makes the cast throw.
        /// </summary>
        public List<CardType> CardTypes =>
            new List<CardType>()
            {
                new CardType(LinkSide.Console, (ObservableCollection<ICard>)_model907ViewModel.ConsoleCards.Source),
                new CardType(LinkSide.Remote, (ObservableCollection<ICard>)_model907ViewModel.RemoteCards.Source)
            };
    }

    public class CardType
    {
        public CardType(LinkSide linkSide, ObservableCollection<ICard> cards)
        {
            LinkSide = linkSide;
            Cards = cards;
        }
        public LinkSide LinkSide
        {
            get;
            private set;
        }
        public ObservableCollection<ICard> Cards
        {
            get;
            private set;
        }
    }
}
