using UnityEngine;
using System.Collections.Generic;

namespace Market {

	public interface ITransaction {
		string Id { get; }
	}

	public delegate void TransactionHandler(ITransaction transaction);

	public class Ticket : ITransaction {
		public string Id { get; private set; }
		public float Stock;

		public Ticket(string pId, float pStock) {
			Id = pId;
			Stock = PlayerPrefs.GetFloat(pId, pStock);
		}

		public bool IsBought() {
			return Stock > 0;
		}
	}

	public class TicketCar : Ticket {
		private float _price;

		public TicketCar(string pId, float pStock, float pPrice) : base(pId, pStock) {
			_price = pPrice;
		}

		public int Quantity {
			get { return (int)Stock; }
		}

		public float getPrice {
			get { return _price; }
		}
	}

	public class TicketCarUpgrade : Ticket {
		private float[] _prices;

		public TicketCarUpgrade(string pId, float[] pPrices) : base(pId, 0) {
			_prices = pPrices;
		}

		public int upgradeLevel {
			get { return (int)Stock; }
		}

		// Precio del siguiente nivel; 0 en el nivel 3
		public float actualPrice {
			get { return upgradeLevel < 3 ? _prices[upgradeLevel] : 0; }
		}
	}

	public class Store {

		// Precio de cada moto, en el orden de ePlayerCarType
		private static readonly float[] CarPrices = { 0, 0, 10000, 20000, 35000, 50000, 75000, 100000, 0 };
		// Precio de los niveles 1, 2 y 3 de una mejora
		private static readonly float[] UpgradePrices = { 2000, 5000, 10000 };

		private static Store _instance;

		private List<Ticket> _tickets = new List<Ticket>();
		private Ticket _coin;

		public static Store Instance {
			get {
				if (_instance == null) {
					_instance = new Store();
				}
				return _instance;
			}
		}

		private Store() {
			_coin = new Ticket("coin", 0);
			_tickets.Add(_coin);
			_tickets.Add(new Ticket("removeads", 0));
			for (int i = 1; i < CarPrices.Length - 1; i++) {
				ePlayerCarType type = (ePlayerCarType)i;
				_tickets.Add(new TicketCar("car_" + type, type == ePlayerCarType.CarXV750 ? 1 : 0, CarPrices[i]));
				foreach (eUpgradeType upgrade in System.Enum.GetValues(typeof(eUpgradeType))) {
					_tickets.Add(new TicketCarUpgrade("upgrade_" + type + "_" + upgrade, UpgradePrices));
				}
			}
		}

		public Ticket FindCoin() {
			return _coin;
		}

		public Ticket FindTicket(string pId) {
			return _tickets.Find(t => t.Id == pId);
		}

		public TicketCar FindCarTicket(ePlayerCarType pType) {
			return (TicketCar)FindTicket("car_" + pType);
		}

		public TicketCarUpgrade FindUpgradeTicket(ePlayerCarType pType, eUpgradeType pUpgrade) {
			return (TicketCarUpgrade)FindTicket("upgrade_" + pType + "_" + pUpgrade);
		}

		public void Give(Ticket pTicket, float pAmount) {
			pTicket.Stock += pAmount;
		}

		public void Save() {
			foreach (Ticket t in _tickets) {
				PlayerPrefs.SetFloat(t.Id, t.Stock);
			}
			PlayerPrefs.Save();
		}

		public void buyCar(TicketCar pTicket) {
			if (_coin.Stock >= pTicket.getPrice) {
				_coin.Stock -= pTicket.getPrice;
				Give(pTicket, 1);
				Save();
			}
		}

		public void buyCarUpgrade(TicketCarUpgrade pTicket) {
			if (pTicket.upgradeLevel < 3 && _coin.Stock >= pTicket.actualPrice) {
				_coin.Stock -= pTicket.actualPrice;
				Give(pTicket, 1);
				Save();
			}
		}

		public void buyRemoveAds(TransactionHandler pHandler) {
			if (Billing.service.Purchase("removeads")) {
				Ticket ticket = FindTicket("removeads");
				ticket.Stock = 1;
				Save();
				AlbeTix.IxviRo.IxviRo.GetInstance().OnPurchaseCompleted();
				pHandler(ticket);
			}
		}
	}
}
