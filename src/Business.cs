/*
 * Models one placed business. Its type sets worker capacity and income. Workers join through
 * addWorker and leave through removeWorker, and each change recomputes income and keeps an owner
 * chosen from the worker list. sellBack refunds part of the purchase price to the game manager and
 * starts the fade-out of the current business graphic.
 */
using System.Collections.Generic;
using UnityEngine;

public class Business {
	public string name;
	public string type = "Farm";
	public int incomePerTurn;
	public int cash = 200;
	public int numberOfWorkers;
	/// <summary>
	/// Stays 1 until getMaximumNumberOfWorkers overwrites it from the type; the constructor does
	/// not call it.
	/// </summary>
	public int maximumNumberOfWorkers = 1;

	public int originalPrice = 100;
	public int turnPlaced;
	public Person owner;
	public List<Person> workers;

	public Business(string type){
		this.type = type;
		// numberOfWorkers is still 0 here, so a new business starts with income 0.
		incomePerTurn = getIncomePerTurn();
		workers = new List<Person>();
	}

	public void addWorker(Person person){
		// When the business is full the person is ignored, and their business and status stay as
		// they were.
		if(numberOfWorkers < maximumNumberOfWorkers){
			person.business = this;
			person.status = "Citizen - Employed";
			numberOfWorkers += 1;
			incomePerTurn = getIncomePerTurn();
			workers.Add(person);
			// The first worker added becomes the owner.
			if(owner == null){
				owner = person;
			}
		}
	}

	public void removeWorker(Person person){
		person.business = null;
		person.status = "Citizen - Unemployed";
		numberOfWorkers -= 1;
		// Income is recomputed before the list shrinks, but it reads numberOfWorkers, which is
		// already decremented. When it reaches 0 the income drops to 0.
		incomePerTurn = getIncomePerTurn();
		workers.Remove(person);
		if(owner == person){
			owner = null;
		}
		// Only the first remaining worker is assigned, because later iterations find an owner
		// already set.
		if(workers.Count > 0){
			foreach(Person worker in workers){
				if(owner == null){
					owner = worker;
				}
			}
		}
	}

	public int getMaximumNumberOfWorkers(){
		if(type == "Farm"){
			maximumNumberOfWorkers = 3;
		} else if (type == "Restaurant"){
			maximumNumberOfWorkers = 5;
		} else if (type == "Weapons"){
			maximumNumberOfWorkers = 2;
		} else if (type == "Hotel"){
			maximumNumberOfWorkers = 4;
		} else if (type == "Stable"){
			maximumNumberOfWorkers = 2;
		} else{
			maximumNumberOfWorkers = 1;
		}
		return maximumNumberOfWorkers;
	}

	public int getAppliedIncome(float income, float multiplier){
			// Base plus workers × multiplier, truncated: a Farm with 3 workers gives 7 + 2.1 =
			// 9.1, stored as 9.
			return (int)(income + (numberOfWorkers * multiplier));
	}
	
	public int getIncomePerTurn(){
		if(numberOfWorkers > 0){
			if(type == "Farm"){
				incomePerTurn = getAppliedIncome(7, 0.7f);
			} else if(type == "Restaurant"){
				incomePerTurn = getAppliedIncome(11, 0.6f);
			} else if(type == "Weapons"){
				incomePerTurn = getAppliedIncome(20, 0.5f);
			} else if(type == "Stable"){
				// Stable with 2 workers: 5 + 2 × 2 = 9.
				incomePerTurn = getAppliedIncome(5, 2f);
			} else if(type == "Hotel"){
				incomePerTurn = getAppliedIncome(9, 0.8f);
			} else{
				incomePerTurn = 0;
			}
		} else{
			incomePerTurn = 0;
		}
		return incomePerTurn;
	}

	public bool placedThisTurn(GameManager gameManager){
		if(turnPlaced == gameManager.currentTurn){
			return true;
		} else {
			return false;
		}
	}

	public void sellBack(GameManager gameManager){
		// Refund is 85% of originalPrice, or all of it on the turn of placement: 100 × 0.85 = 85.
		float percentOfTotalPrice = .85f;
		if (placedThisTurn(gameManager)){
			percentOfTotalPrice = 1;
		}
		int amountRefunded = Mathf.RoundToInt(originalPrice * percentOfTotalPrice);
		gameManager.cash += amountRefunded;
		// currentBusinessGraphic must already be set; BusinessGraphic's click handler sets it.
		gameManager.currentBusinessGraphic.animatingSell = true;
	}
}
